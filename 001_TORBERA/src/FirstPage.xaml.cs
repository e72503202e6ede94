/*
 * Decides where the app starts: on construction it checks connectivity, and offline it shows an
 * alert and a reconnect button that repeats the check. Online, it prompts for a store update on
 * Android only and tries the saved credentials against the login service. A successful login
 * stores the employee id in the static empId class, registers a OneSignal ids callback and
 * replaces this page with MainPage. An empty or failed login replaces it with LoginPage instead.
 * listNavigation supplies a fixed list of menu labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.DeviceInfo.Abstractions;
using Plugin.LatestVersion;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Plugin.DeviceInfo;

namespace TORBERA
{
	public partial class FirstPage : ContentPage
	{
		/// <summary>
        /// Initializes a new instance of the <see cref="T:TORBERA.FirstPage"/> class.
        /// </summary>
		public FirstPage()
		{
            // This is set before InitializeComponent, so formatting on this thread uses en-US
            // whatever the device locale.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
	 
			InitializeComponent();
            CheckConnectivity();
        }

        /// <summary>
        /// This is async void and is called without await, so the credential check at the caller
        /// starts before the update prompt is answered.
        /// </summary>
        private async void CheckVersion()
        {
            switch (CrossDeviceInfo.Current.Platform)
            {
                case Plugin.DeviceInfo.Abstractions.Platform.Android:
                    // Only Android queries the store. The iOS case does nothing, and other
                    // platforms match no case.
                    if (!await CrossLatestVersion.Current.IsUsingLatestVersion())
                    {
                        bool updateVersion = await DisplayAlert("New Version", ":) ตอนนี้มีเวอร์ชั่นใหม่สำหรับ iCalendar กรุณา Update Version ใหม่?", "Yes", "No");

                        if (updateVersion == true)
                        {
                            await CrossLatestVersion.Current.OpenAppInStore();
                        }
                    }
                    break;
                case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                    break;
            }
        }

        private void CheckConnectivity()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The alert is not awaited, so the reconnect button appears while the alert is
                // still open.
                DisplayAlert("Connectivity Error", "กรุณาตราวจสอบ Internet ของท่าน", "OK");
                reconnect.IsVisible = true;
            }
            else
            {
				reconnect.IsVisible = false;
                // Neither call is awaited, so the version check and the login run at the same
                // time.
                CheckVersion();
                CheckUserPassword(Setting.UserName, Setting.Password);
            }
        }

        /// <summary>
        /// A retry runs the whole check again, including the version prompt and the login, once the
        /// device is connected.
        /// </summary>
        void reconnect_Cilcked(object sender, EventArgs e)
        {
            CheckConnectivity();
        }

        async void IdsAvailable(string userID, string pushToken)
        {
            var platformDevice = DeviceInfo.Platform;
            var modelDevice = DeviceInfo.Model;
            empId.playerId = userID;
            empId.deviceId = modelDevice;

            if (pushToken == null)
            {
                // A null push token is sent as an empty string.
                pushToken = "";
            }
            // The device is posted only when no device registered for this employee has a payid
            // equal to userID, so repeated callbacks do not register it twice. The post is not
            // awaited.
            if ((await NetworkServicePushNotic.GetDevice(empId._empId)).Where(c => c.payid == userID).Count() == 0)
            {
                NetworkServicePushNotic.PostPlayerId(empId._empId, platformDevice.ToString(), modelDevice, userID, pushToken, Setting.UserName, "", "Active");
            }
        }

        private async void CheckUserPassword(string user, string password)
        {
            // Network Access Coding
            if (user != ""|| password != "")
            {
                List<LoginModels> resultLogin = await NetworkService.GetUserPassword(user, password);
                if (resultLogin.Count() != 0)
                {
                    // Only the first login row is used, and its empid is kept in static state for
                    // the pages that follow.
                    empId._empId = resultLogin.ElementAt(0).empid;
                    Setting.UserName = user;
                    Setting.Password = password;
                    OneSignal.Current.IdsAvailable(IdsAvailable);
                    await Navigation.PushAsync(new MainPage());
                    // The new page is pushed before this one is removed, so the stack is never
                    // empty and Back cannot return to this startup page.
                    Navigation.RemovePage(this);
                }
                else
                {
                    await Navigation.PushAsync(new LoginPage());
                    Navigation.RemovePage(this);
                }
            }
            else
            {
                await Navigation.PushAsync(new LoginPage());
                Navigation.RemovePage(this);
            }
        }
	}

    /// <summary>
    /// Emp identifier.
    /// </summary>
    static class empId
    {
        /// <summary>
        /// Gets or sets the emp.
        /// </summary>
        /// <value>The emp.</value>
        public static string _empId { get; set; }

        /// <summary>
        /// Gets or sets the player identifier.
        /// </summary>
        /// <value>The player identifier.</value>
        public static string playerId { get; set; }

        /// <summary>
        /// IdsAvailable fills this with the device model.
        /// </summary>
        public static string deviceId { get; set; }
    }

    /// <summary>
    /// List navigation.
    /// </summary>
    public class listNavigation
    {
        /// <summary>
        /// Gets the names of the navigation entries.
        /// </summary>
        /// <returns>The navigation entries.</returns>
        public static List<string> GetlistNavigation()
        {
            // There are nine labels, and the last five are empty strings.
            return new List<string>()
            {
                "Home",
                "Change Password",
                "Back",
                "New Task",
                "",
                "",
                "",
                "",
                ""
            };
        }
    }
}
