/*
 * Logs an employee in, either automatically from saved credentials when the page is built or from
 * the entry fields when the button is pressed. A non-empty server result stores the employee id
 * and the credentials, then asks OneSignal for its ids and replaces this page with MainPage. The
 * OneSignal callback posts the device only when the server's device list for that employee lacks
 * the player id.
 */
using System;
using System.Linq;
using ImageCircle.Forms.Plugin.Abstractions;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace TORBERA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();

            // Uses saved credentials; when both are empty no request is sent and the page waits
            // for manual entry.
            CheckUserPassword(Setting.UserName, Setting.Password);
        }

        private async void CheckUserPassword(string userName, string password)
        {
            if (userName != "" || password != "")
            {
                var resultLogin = await NetworkService.GetUserPassword(userName, password);
                // An empty result means the credentials were rejected.
                if (resultLogin.Count() != 0)
                {
                    // Only the first record's empid is kept, in shared state that IdsAvailable
                    // later reads.
                    empId._empId = resultLogin.ElementAt(0).empid;
                    Setting.UserName = userName;
                    Setting.Password = password;

                    OneSignal.Current.IdsAvailable(IdsAvailable);

                    await Navigation.PushAsync(new MainPage());
                    // Removing this page after the push keeps back navigation from returning to
                    // login.
                    Navigation.RemovePage(this);
                }
                else
                {
                    await DisplayAlert("CCP System", "ไม่สามารถเข้าใช้งานระบบได้กรุณาตรวจสอบ ชื่อผู้ใช้งาน หรือ รหัสผ่าน", "OK");
                }
            }
        }

        private async void IdsAvailable(string userID, string pushToken)
        {
            var platformDevice = DeviceInfo.Platform;
            string modelDevice = DeviceInfo.Model;
            empId.playerId = userID;
            empId.deviceId = modelDevice;

            if (pushToken == null)
            {
                pushToken = "";
            }

            var devices = await NetworkServicePushNotic.GetDevice(empId._empId);
            // Matching payid against the OneSignal user id avoids posting the same device twice.
            var check = devices.Where(c => c.payid == userID).Count();
            if (check == 0)
            {
                NetworkServicePushNotic.PostPlayerId(empId._empId, platformDevice.ToString(), modelDevice, userID, pushToken, Setting.UserName, "", "Active");
            }
        }

        private async void Login_Clicked(object sender, EventArgs e)
        {
            CheckUserPassword(UsernameEntry.Text, PasswordEntry.Text);
        }

        private void SingUp_Clicked(object sender, EventArgs e)
        {
            DisplayAlert("Sing up", "Please contact HR for create new user กรุณาติดต่อฝ่ายบุคคลสำหรับการสร้างผู้ใช้งานใหม่", "OK");
        }
    }
}
