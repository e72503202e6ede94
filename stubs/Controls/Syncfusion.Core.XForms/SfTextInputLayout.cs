// Stand-in for Syncfusion.Core.XForms and Syncfusion.Licensing (Syncfusion Essential Studio for Xamarin), which no
// registry here serves: only what the app uses. The other Syncfusion stand-ins build on this one.
using System;
using Xamarin.Forms;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        static string registeredKey;
        static bool noticeShown;

        /// <summary>
        /// Keeps the key. The real check cannot be had here, so no key is accepted: the first control of this start
        /// shows the trial notice.
        /// </summary>
        public static void RegisterLicense(string key)
        {
            registeredKey = key;
            noticeShown = false;
        }

        /// <summary>
        /// Called by each control as it is built; shows the trial notice once, as an unlicensed build does.
        /// </summary>
        public static void ValidateLicense()
        {
            if (noticeShown)
                return;
            noticeShown = true;
            Device.BeginInvokeOnMainThread(() => Application.Current?.MainPage?.DisplayAlert("Syncfusion License",
                "No valid licence key is registered: this build of the controls runs as a trial.", "OK"));
        }
    }
}

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType { Filled }

    /// <summary>
    /// Holds one Entry or Editor and shows its Hint as that input's placeholder.
    /// </summary>
    public class SfTextInputLayout : ContentView
    {
        string hint;

        public SfTextInputLayout()
        {
            Licensing.SyncfusionLicenseProvider.ValidateLicense();
        }

        public string Hint { get => hint; set { hint = value; ShowHint(); } }

        public ContainerType ContainerType { get; set; }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Content))
                ShowHint();
        }

        void ShowHint()
        {
            if (Content is InputView input)
                input.Placeholder = hint;
        }
    }
}

namespace Syncfusion.SfRadialMenu.XForms
{
    public class OpeningEventArgs : EventArgs
    {
    }
}
