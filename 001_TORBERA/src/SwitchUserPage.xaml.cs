/*
 * Fetches the accounts saved for the device and player ids held by empId and lists them. Picking
 * one checks its user name and password with the server. On a match it stores that employee id and
 * the credentials, then pops this page; otherwise it shows an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace TORBERA
{
    /// <summary>
    /// Lists the users that signed in on this phone; picking one signs in as that user and goes back to MainPage.
    /// </summary>
    public partial class SwitchUserPage : ContentPage
    {
        public SwitchUserPage()
        {
            InitializeComponent();
            // getSwitchUser is async void, so the constructor returns before the list is filled,
            // and a null answer leaves the list empty.
            getSwitchUser();
        }

        private async void getSwitchUser()
        {
            List<SwichUserModel> users = await NetworkService.GetSwitchUser(empId.deviceId, empId.playerId);
            if (users != null)
            {
                listUser.ItemsSource = users;
            }
        }

        private async void listUser_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var user = e.SelectedItem as SwichUserModel;
            var resultLogin = await NetworkService.GetUserPassword(user.UserName, user.Password);
            // A null result and an empty result both count as a failed sign-in; only the first
            // row's empid is used.
            if (resultLogin != null && resultLogin.Count() != 0)
            {
                empId._empId = resultLogin.ElementAt(0).empid;
                Setting.UserName = user.UserName;
                Setting.Password = user.Password;
                await Navigation.PopAsync(false);
            }
            else
            {
                await DisplayAlert("CCP System", "ไม่สามารถเข้าใช้งานระบบได้กรุณาตรวจสอบ ชื่อผู้ใช้งาน หรือ รหัสผ่าน", "OK");
            }
        }
    }
}
