/*
 * Shows an employee's home screen: a header with the employee's name and picture, a list of
 * events, and a side drawer menu. On each appearance, OnAppearing reloads the header through
 * getDataEmp and the event list through getAllEvent; pull-to-refresh and the NewTask button reload
 * only the events. The drawer and the photo button move to other pages: on Android they push onto
 * the navigation stack, and on iOS they swap the drawer's content view. Logging out clears the
 * stored credentials and replaces this page with the login page.
 */
using Plugin.DeviceInfo;
using Syncfusion.SfPullToRefresh.XForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORBERA
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// The culture is fixed to en-US for the current thread before the UI loads. The drawer
        /// list holds three labels and three empty strings, and listView_ItemSelected matches the
        /// exact label text, so renaming an entry means editing both places.
        /// </summary>
        public MainPage()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            InitializeComponent();
            var lstHome = new List<string>();
            lstHome.Add("Home");
            lstHome.Add("Change Password");
            lstHome.Add("Switch User");
            lstHome.Add("");
            lstHome.Add("");
            lstHome.Add("");
            listView.ItemsSource = lstHome;
            pullToRefresh.Refreshing += PullToRefresh_Refreshing;
        }

        /// <summary>
        /// Runs every time the page comes back into view, so returning from a pushed page reloads
        /// both the header and the events.
        /// </summary>
        protected override void OnAppearing()
        {
            getDataEmp(empId._empId);
            getAllEvent();
            base.OnAppearing();
        }

        private void PullToRefresh_Refreshing(object sender, EventArgs e)
        {
            pullToRefresh.IsRefreshing = true;
            getAllEvent();
            pullToRefresh.IsRefreshing = false;
        }

        /// <summary>
        /// Fills the header from the first record returned for the employee id; a null result
        /// leaves the header unchanged.
        /// </summary>
        async void getDataEmp(string empId)
        {
            List<Checklogin> resultLogin = await NetworkService.GetUserDataEmp(empId);
            if (resultLogin != null)
            {
                var userEmp = resultLogin.ElementAt(0);
                UserName.Text = userEmp.name + " " + userEmp.surname;

                try
                {
                    // The picture URL is downloaded synchronously first; if that throws for any
                    // reason, the bundled icon.png is shown instead of the remote picture.
                    using (System.Net.WebClient client = new System.Net.WebClient())
                    {
                        client.DownloadString(userEmp.urlpic);
                        ImageUser.Source = userEmp.urlpic;
                    }
                }
                catch (Exception)
                {
                    ImageUser.Source = "icon.png";
                }
            }
        }

        async void getAllEvent()
        {
            // The busy indicator stays on until the request finishes, whatever the outcome.
            Loading.IsVisible = true;
            Loading.IsBusy = true;
            var result = await NetworkService.GetAllEvent(empId._empId);
            // An empty result shows frame2 with its Refresh button instead of the list; a failed
            // request (null) leaves both frames as they are.
            if (result != null && result.Count() == 0)
            {
                frame1.IsVisible = false;
                frame2.IsVisible = true;
            }
            else if (result != null)
            {
                frame1.IsVisible = true;
                frame2.IsVisible = false;
                ListviewAllEvent.ItemsSource = result;
            }
            Loading.IsVisible = false;
            Loading.IsBusy = false;
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        /// <summary>
        /// The three label checks run independently. The Change Password entry does nothing on
        /// platforms other than Android and iOS.
        /// </summary>
        private async void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem.ToString() == "Home")
            {
                navigationDrawer.IsOpen = false;
            }

            if (e.SelectedItem.ToString() == "Change Password")
            {
                switch (CrossDeviceInfo.Current.Platform)
                {
                    case Plugin.DeviceInfo.Abstractions.Platform.Android:
                        navigationDrawer.IsOpen = false;
                        await Navigation.PushAsync(new ChangePasswordsPage(), false);
                        break;
                    case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                        navigationDrawer.IsOpen = false;
                        // On iOS the drawer shows only the new page's Content, so no page is
                        // pushed and no back navigation is added.
                        navigationDrawer.ContentView = new ChangePasswordsPage().Content;
                        break;
                }
            }

            if (e.SelectedItem.ToString() == "Switch User")
            {
                await Application.Current.MainPage.Navigation.PushAsync(new SwitchUserPage(), false);
            }
        }

        private async void ListviewAllEvent_Tapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            var allEvent = e.ItemData as AllEvent;
            // The indicator stays on after the push; when this page reappears, OnAppearing runs
            // getAllEvent, which turns it off.
            Loading.IsVisible = true;
            Loading.IsBusy = true;
            await Application.Current.MainPage.Navigation.PushAsync(new ListTasksPage(allEvent.idEmp, allEvent.id), false);
        }

        /// <summary>
        /// Reloads the event list in the same way as pull-to-refresh.
        /// </summary>
        private async void NewTask_Clicked(object sender, EventArgs e)
        {
            pullToRefresh.IsRefreshing = true;
            getAllEvent();
            pullToRefresh.IsRefreshing = false;
        }

        private async void SfRadialMenu_Opening(object sender, Syncfusion.SfRadialMenu.XForms.OpeningEventArgs e)
        {
        }

        /// <summary>
        /// The confirmation dialog returns true only for its accept button. Credentials are removed
        /// before LoginPage is pushed, and this page is then taken off the stack so that back
        /// cannot return to it.
        /// </summary>
        private async void logout_clicked(object sender, EventArgs e)
        {
            var completed = await App.Current.MainPage.DisplayAlert("ออกจากระบบ", "คุณต้องการออกจากระบบหรือไม่", "ตกลง", "ยกเลิก");
            {
                if (completed)
                {
                    Setting.RemoveUserName();
                    Setting.RemovePassword();
                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage(), false);
                    Navigation.RemovePage(this);
                }
            }
        }

        private async void TakePhoto_Clicked(object sender, EventArgs e)
        {
            // Same platform split as Change Password: Android pushes the photo page, and iOS
            // places its content in the drawer.
            switch (CrossDeviceInfo.Current.Platform)
            {
                case Plugin.DeviceInfo.Abstractions.Platform.Android:
                    navigationDrawer.IsOpen = false;
                    await Navigation.PushAsync(new TakePhotoEMPPage(), false);
                    break;
                case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                    navigationDrawer.IsOpen = false;
                    navigationDrawer.ContentView = new TakePhotoEMPPage().Content;
                    break;
            }
        }
    }
}
