/*
 * Lets the user set a new password: saving checks that both entries are filled and match, sends
 * the confirmed value through NetworkService, stores it in Setting on success and then opens
 * MainPage. Both handlers choose the navigation stack by device platform, and only the save path
 * removes this page afterwards.
 */
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using System;
using Xamarin.Forms;

namespace TORBERA
{
    public partial class ChangePasswordsPage : ContentPage
    {
        public ChangePasswordsPage()
        {
            InitializeComponent();

        }

        async void Save_Clicked(object sender, System.EventArgs e)
        {
            // Entries made only of spaces pass this check, since only null or empty text is
            // rejected.
            if (string.IsNullOrEmpty(newPassword.Text) || string.IsNullOrEmpty(confirmPassword.Text))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาตรวจสอบข้อมูลให้ครบ", "OK");
            }
            else if (newPassword.Text == confirmPassword.Text)
            {
                // The match above compares the untrimmed text, but the trimmed value is what gets
                // sent and stored, and the call's bool result picks the success or error alert.
                if (await NetworkService.PutPasswordAsync(empId._empId,confirmPassword.Text.Trim(),empId._empId))
                {
                    Setting.Password = newPassword.Text.Trim();
                    await Application.Current.MainPage.DisplayAlert("Update", "ทำการบันทึกรายการสำเร็จ", "OK");
                    // Only Android and iOS navigate, so on other platforms the page stays open.
                    switch (CrossDeviceInfo.Current.Platform)
                    {
                        case Plugin.DeviceInfo.Abstractions.Platform.Android:
                            await Navigation.PushAsync(new MainPage());
                            break;
                        case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                            await Application.Current.MainPage.Navigation.PushAsync(new MainPage());
                            break;
                    }                   
                    // This runs after the push, so going back from MainPage does not return to
                    // this form.
                    Navigation.RemovePage(this);

                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("ผิดพลาด", "กรุณลองใหม่อีกครั้ง", "OK");
                }


            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("ผิดพลาด", "รหัสผ่านไม่ตรงกัน", "OK");
            }


        }

        async void Cancle_Clicked(object sender, System.EventArgs e)
        {
            switch (CrossDeviceInfo.Current.Platform)
            {
                case Plugin.DeviceInfo.Abstractions.Platform.Android:
                    await Navigation.PushAsync(new MainPage());
                    break;
                case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                    await Application.Current.MainPage.Navigation.PushAsync(new MainPage());
                    break;
            }

        }
    }
}
