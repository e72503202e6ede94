/*
 * Shows one employee's tasks for a given frequency id, with a side drawer for navigation. The
 * constructor shows the busy indicator and fills the drawer menu. Each OnAppearing starts two
 * independent async loads, the header user data and the task list, and the task load hides the
 * indicator. Drawer choices navigate in a platform-specific way: Android pushes pages, while iOS
 * swaps the drawer's content view. Tapping a task opens its detail page, passing along the
 * frequency id this page was built with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net;
using System.Globalization;
using Xamarin.Forms;
using Plugin.DeviceInfo;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.BadgeView;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfRadialMenu.XForms;
using Plugin.Connectivity;

namespace TORBERA
{
    public partial class ListTasksPage : ContentPage
    {
        /// <summary>
        /// Employee id from the constructor, used for the task query but not for the header user
        /// data.
        /// </summary>
        string emp;
        /// <summary>
        /// Frequency id from the constructor, sent with the task query and forwarded to the detail
        /// page.
        /// </summary>
        int configFerquencyId;

        public ListTasksPage(string empid, int frequencyId)
        {
            
            // Sets US culture on the current thread before the page is built, so culture-sensitive
            // formatting on that thread follows en-US.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            InitializeComponent();
            // The indicator stays visible until getByEvent receives its answer.
            Loading.IsVisible = true;
            Loading.IsBusy = true;

            emp = empid;
            configFerquencyId = frequencyId;
            // Uses an explicit culture: day before month, with a four-digit year.
            DateNow.Text = DateTime.Now.ToString("dd/MM/yyyy", new CultureInfo("EN"));

            // The drawer entries' text must match the string comparisons in listView_ItemSelected.
            List<string> listNav = listNavigation.GetlistNavigation();
            listView.ItemsSource = listNav;
  
        }

        protected override void OnAppearing()
        {
            // Neither async void call is awaited, so both loads run concurrently and may finish in
            // either order; the header lookup uses the id held in empId._empId, not emp.
            getDataEmp(empId._empId);

            getByEvent(emp,configFerquencyId);
            base.OnAppearing();
        }

        /// <summary>
        /// Fire-and-forget from OnAppearing, so this runs again on every return to the page; the
        /// busy indicator is hidden once the answer arrives, even an empty or failed one.
        /// </summary>
        private async void getByEvent(string empId, int frequencyId)
        {
            List<ByEventV2> byevent =await NetworkService.GetByEvent(empId, frequencyId);
            // An empty or null answer leaves the heading unchanged; otherwise the first entry's
            // subject becomes the heading.
            if (byevent != null && byevent.Count > 0)
            {
                ByEventV2 task = byevent.ElementAt(0);
                EventName.Text = task.subject;
            }
            // Assigned even when null or empty, which clears the list.
            ListViewListTask.ItemsSource = byevent;

            Loading.IsVisible = false;
            Loading.IsBusy = false;

        }

        private async void getDataEmp(string empId)
        {
            List<Checklogin> luserEmp = await NetworkService.GetUserDataEmp(empId);

            if (luserEmp !=null)
            {
                // Only the first returned record fills the header.
                Checklogin userEmp = luserEmp.ElementAt(0);
                UserName.Text = userEmp.name + " " +userEmp.surname;

                try
                {
                    using (WebClient webClient = new WebClient())
                    {
                        // The picture URL is downloaded only as a reachability check; the content
                        // is discarded and the image control loads the URL itself.
                        webClient.DownloadString(userEmp.urlpic);
                        ImageUser.Source = userEmp.urlpic;
                    }
                }
                catch (Exception)
                {
                    // Any exception from the check falls back to the bundled icon.
                    ImageUser.Source = "icon.png";
                }
                
            }
           
            

        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        private async void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            // A selection matching none of these strings does nothing.
            if (e.SelectedItem.ToString() == "Home")
            {
                // Android pushes the new page and removes this one from the stack; iOS shows the
                // new page's content inside the drawer; other platforms do nothing.
                switch (CrossDeviceInfo.Current.Platform)
                {
                    case Plugin.DeviceInfo.Abstractions.Platform.Android:
                        await Navigation.PushAsync(new MainPage(), false);
                        Navigation.RemovePage(this);
                        break;
                    case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                        navigationDrawer.ContentView = new MainPage().Content;
                        Navigation.RemovePage(this);
                        break;
                    default: break;
                }

            }
            else if (e.SelectedItem.ToString() == "Change Password")
            {
                switch (CrossDeviceInfo.Current.Platform)
                {
                    case Plugin.DeviceInfo.Abstractions.Platform.Android:
                        navigationDrawer.IsOpen = false;
                        await Navigation.PushAsync(new ChangePasswordsPage(), false);
                        break;
                    case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                        navigationDrawer.IsOpen = false;
                        navigationDrawer.ContentView = new ChangePasswordsPage().Content;
                        break;
                    default: break;
                }

            }
            else if (e.SelectedItem.ToString() == "Logout")
            {
                // DisplayAlert returns true only when the first button is chosen.
                var result = await Application.Current.MainPage.DisplayAlert("ออกจากระบบ", "คุณต้องการออกจากระบบหรือไม่", "ตกลง", "ยกเลิก");
                if (result)
                {

                    // The stored credentials are cleared before the login page is pushed.
                    Setting.RemoveUserName();
                    Setting.RemovePassword();
                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage(), false);
                    Navigation.RemovePage(this);
                }
                else
                {
                    return;
                }
            }
            else if (e.SelectedItem.ToString() == "New Task")
            {
                await Application.Current.MainPage.Navigation.PushAsync(new CreateSubject(), false);
                Loading.IsVisible = false;
            }
            else if (e.SelectedItem.ToString() == "Back")
            {
                 // Removes this page without pushing another, which returns to the page beneath
                 // it.
                 Navigation.RemovePage(this);
            }

        }

        private async void ListViewListTask_Tapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // ItemData is cast with as, so a tapped item of another type leaves task null.
            ByEventV2 task = e.ItemData as ByEventV2;

            // Passes the task's employee id, task id, this page's frequency id and the due date.
            await Application.Current.MainPage.Navigation.PushAsync(new ListTaskDetialPage(task.idEmp, task.id, configFerquencyId,task.duedate), false);
        }

        private async void SfRadialMenu_Opening(object sender, Syncfusion.SfRadialMenu.XForms.OpeningEventArgs e)
        {
            // Opening the radial menu goes straight to the new-task page, like the "New Task"
            // drawer entry.
            await Application.Current.MainPage.Navigation.PushAsync(new CreateSubject(), false);
            Loading.IsVisible = false;
        }

        private async void logout_clicked(object sender, EventArgs e)
        {
            // Same confirmation and logout steps as the drawer's "Logout" entry.
            var result = await Application.Current.MainPage.DisplayAlert("ออกจากระบบ", "คุณต้องการออกจากระบบหรือไม่", "ตกลง", "ยกเลิก");
            if (result == true)
            {

                Setting.RemoveUserName();
                Setting.RemovePassword();
                await Application.Current.MainPage.Navigation.PushAsync(new LoginPage(), false);
                Navigation.RemovePage(this);
            }

        }
    }
}
