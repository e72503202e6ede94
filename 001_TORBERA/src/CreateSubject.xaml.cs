/*
 * Lets the logged-in employee create a subject entry. On construction the page loads the
 * employee's details into labels, fills the drawer menu and sets the start date to the day after
 * the field dt. Menu choices go to home, change password or logout: Android pushes a new page,
 * while iOS swaps the drawer's content view. Saving checks frequency, subject and notes, then
 * posts the event through NetworkService and removes the page when the reply has items. dt is read
 * once when the page is built and used by both the default start date and the past-date check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.DeviceInfo;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORBERA
{
    public partial class CreateSubject : ContentPage
    {
        DateTime dt = DateTime.Now;
        public CreateSubject()
        {
            InitializeComponent();
            // getDataEmp is async void and is not awaited, so the constructor carries on and the
            // labels fill in later, when the network call returns.
            getDataEmp(empId._empId);

            List<String> listNav = listNavigation.GetlistNavigation();
            listView.ItemsSource = listNav;


            StartDatePicker.Date = dt.AddDays(1);

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void getDataEmp(string empId)
        {
            List<Checklogin> dataList = await NetworkService.GetUserDataEmp(empId);
            // A null result leaves every label as designed; otherwise only the first record in the
            // list is shown.
            if (dataList != null)
            {
                Checklogin userEmp = dataList.ElementAt(0);
                UserName.Text = userEmp.name + " " + userEmp.surname;

                EmpName.Text = "Name : " + userEmp.name;
                Position.Text = "Position : " + userEmp.detaillposition;
                CrateDate.Text = "Create : " + DateTime.Now.ToString("dd-MM-yyyy", new System.Globalization.CultureInfo("EN"));

            }
        }



        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        async void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem.ToString() == "Home")
            {
                // Platforms other than Android and iOS match no case, so nothing happens for them.
                switch (CrossDeviceInfo.Current.Platform)
                {
                    case Plugin.DeviceInfo.Abstractions.Platform.Android:

                        // The new page is pushed before this one is removed, so going back skips
                        // this form.
                        await Navigation.PushAsync(new MainPage());
                        Navigation.RemovePage(this);

                        break;

                    case Plugin.DeviceInfo.Abstractions.Platform.iOS:

                        // On iOS no page is pushed: the main page's content is placed into the
                        // drawer instead.
                        navigationDrawer.ContentView = new MainPage().Content;
                        Navigation.RemovePage(this);
                        break;
                }
            }

            if (e.SelectedItem.ToString() == "Change Password")
            {
                switch (CrossDeviceInfo.Current.Platform)
                {
                    case Plugin.DeviceInfo.Abstractions.Platform.Android:
                        navigationDrawer.IsOpen = false;
                        await Navigation.PushAsync(new ChangePasswordsPage());
                        break;

                    case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                        navigationDrawer.IsOpen = false;
                        navigationDrawer.ContentView = new ChangePasswordsPage().Content;
                        break;
                }

            }

            if (e.SelectedItem.ToString() == "Logout")
            {
                // DisplayAlert returns true only for the accept button.
                if (await Application.Current.MainPage.DisplayAlert("ออกจากระบบ", "คุณต้องการออกจากระบบหรือไม่", "ตกลง", "ยกเลิก"))
                {
                    Setting.RemoveUserName();
                    Setting.RemovePassword();

                    // This uses the application's main page navigation rather than this page's.
                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
                    Navigation.RemovePage(this);
                }

            }

        }


        async void buttonPickFile_Clicked(object sender, EventArgs e)
        {
        }

        async void buttonSave_Clicked(object sender, EventArgs e)
        {
            // A subject or notes cleared back to an empty string counts as missing too.
            if (ComboboxFrequency.Text == null || string.IsNullOrEmpty(Subject.Text) || string.IsNullOrEmpty(Notes.Text))
            {
                await DisplayAlert("แจ้งเตือน", ":) กรุณาตรวจสอบรายการที่กรอกให้ครบ", "OK");

            }
            else
            {

                object item = ComboboxFrequency.SelectedItem;

                // A frequency combobox with text but no selected item comes here as null and gets
                // the same warning as an empty form.
                if (item != null)
                {
                    int frequency = (item as FerquencyInfo).ID;


                    // The start date is sent as "yyyy-MM-dd" with an English culture so the year
                    // follows the Gregorian calendar whatever the device culture is. An empty or
                    // failed (null) result keeps the page open without any message.
                    if ((await NetworkService.PostEvent(empId._empId, frequency, "" ,"" ,"", Subject.Text, Notes.Text, StartDatePicker.Date.ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("EN")), "", "", "", "", "Active",empId._empId, "",""))?.Count() > 0)
                    {

                        await DisplayAlert("บันทึกสำเร็จ", ":) คุณได้ทำการบันทึกสำเร็จ", "OK");

                        Navigation.RemovePage(this);

                    }
                }
                else
                {
                    await DisplayAlert("แจ้งเตือน", ":) กรุณาตรวจสอบรายการที่กรอกให้ครบ", "OK");

                }


            }
        }


        void startdate_selected(object sender, DateChangedEventArgs e)
        {

            // The picker keeps only the date part, so it holds midnight while dt keeps the time it
            // was read. If dt is 10:00 today, choosing today gives midnight, which is earlier than
            // dt, so today is refused as well as past days.
            if (StartDatePicker.Date < dt)
            {
                // The alert is not awaited, so the date resets while it is still showing. Setting
                // the date raises this handler again, but tomorrow at midnight is not earlier than
                // dt, so it does not loop.
                DisplayAlert("แจ้งเตือน", " :) คุณไม่สามารถเลือกวันที่เริ่มย้อนหลังได้กรุณตรวจสอบข้อมูลอีกครั้ง", "OK");

                StartDatePicker.Date = dt.AddDays(1);
            }
        }

        async void buttonCancel_Clicked(object sender, EventArgs e)
        {
            if (await Application.Current.MainPage.DisplayAlert("ยกเลิก", "คุณต้องการยกเลิกรายการหรือไม่", "ตกลง", "ยกเลิก"))
            {
                // Cancelling after confirmation removes the page and posts nothing.
                Navigation.RemovePage(this);
            }
        }
    }
}
