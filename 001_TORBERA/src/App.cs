/*
 * Picks the start page: a stored "UserName" setting opens FirstPage, otherwise LoginPage, each
 * wrapped in a NavigationPage so later pages can be pushed onto one stack.
 */
using System;
using Plugin.Settings;
using Syncfusion.Licensing;
using TORBERA.Model;
using Xamarin.Forms;

namespace TORBERA
{
    public partial class App : Application
    {
        public App()
        {
            // Registers the Syncfusion license before InitializeComponent loads any XAML that may
            // use its controls.
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            InitializeComponent();
            if (CrossSettings.Current.Contains("UserName"))
            {
                NavigationPage NP = new NavigationPage(new FirstPage());
                MainPage = NP;
            }
            else
            {
                NavigationPage NP = new NavigationPage(new LoginPage());
                MainPage = NP;
            }
        }

        protected override void OnStart()
        {

        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
