/*
 * Shows the tasks of one transaction for a due date, beside the header details of its event and
 * the employee's name and picture. The constructor stores the employee id, transaction id, config
 * id and the due date, which it converts to year-month-day. OnAppearing then starts three loaders
 * that fill separate parts of the screen through NetworkService, and getDetailEvent hides the
 * loading overlay once the task rows are set. Tapping a row routes by its status to a remark popup
 * or a detail page, while the drawer menu, radial menu and logout button navigate away or clear
 * the stored user name and password.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace TORBERA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListTaskDetialPage : ContentPage
    {
        /// <summary>
        /// The ids from the constructor, reused by every loader and passed on to the pages opened
        /// from a tapped row.
        /// </summary>
        string emp;
        int transectionId, configfreId;
        /// <summary>
        /// Due date kept as yyyy-MM-dd: getDetailEvent sends it as it is, and getByEvent turns it
        /// back into dd/MM/yyyy to match rows.
        /// </summary>
        private string _duedate;
		public ListTaskDetialPage (string _empId, int TransectionId, int ConfigfreId, string duedate)
		{
			// Setting en-US makes date parsing and formatting on this thread follow that culture's
			// Gregorian rules, whatever the device culture is.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			InitializeComponent();
            // The overlay stays on until getDetailEvent has loaded the task rows.
            Loading.IsVisible = true;
            Loading.IsBusy = true;
            emp = _empId;
            transectionId = TransectionId;
            configfreId = ConfigfreId;
            CultureInfo provider = CultureInfo.InvariantCulture;
            // ParseExact throws a FormatException unless the text is exactly two-digit day,
            // two-digit month and four-digit year split by slashes, so 07/02/yyyy becomes
            // yyyy-02-07.
            _duedate = DateTime.ParseExact(duedate, "dd/MM/yyyy", provider).ToString("yyyy-MM-dd");

            // listView_ItemSelected tells these drawer entries apart by their text.
            var options = listNavigation.GetlistNavigation();
            listView.ItemsSource = options;
            pullToRefresh.Refreshing += PullToRefresh_Refreshing;
        }

        protected override void OnAppearing()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            // The neutral English culture formats the header date as Gregorian day/month/year.
            DateNow.Text = DateTime.Now.ToString("dd/MM/yyyy", new CultureInfo("EN"));
            // These three loaders are not awaited, so they run concurrently and finish in any
            // order; each writes only its own controls. Exceptions from them are not caught here.
            getDataEmp(empId._empId);
            getByEvent(emp, configfreId);
            getDetailEvent(emp, transectionId);
            base.OnAppearing();   
        }

        private async void PullToRefresh_Refreshing(object sender, EventArgs e)
        {
            // The spinner shows until the reloaded rows have arrived.
            pullToRefresh.IsRefreshing = true;
            // Only the task rows are reloaded here; the header and user details keep their values.
            await getDetailEvent(emp, transectionId);
            pullToRefresh.IsRefreshing = false;
        }

        /// <summary>
        /// Both callers pass the transaction id as the second argument, and it is used both to ask
        /// which kind of schedule applies and to fetch the rows.
        /// </summary>
        private async Task getDetailEvent(string empId, int frequencyId)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var checkType = await NetworkService.GetCheckTypeOneTime(frequencyId.ToString());
            // An answer other than "OneTime" or "Normal" leaves the list unchanged, but the
            // overlay is still hidden below.
            if(checkType == "OneTime")
            {
                // One-time tasks are fetched for the stored due date in its yyyy-MM-dd form.
                var data = await NetworkService.GetTransectionOneTime(frequencyId.ToString(), _duedate);
                this.ListViewListTask.ItemsSource = data;
            }else if(checkType == "Normal")
            {
                var data = await NetworkService.GetDetailEvent(empId, frequencyId);
                this.ListViewListTask.ItemsSource = data;
            }
            // If a service call throws, these lines are skipped and the overlay stays visible.
            Loading.IsVisible = false;
            Loading.IsBusy = false;
        }

        private async void getByEvent(string empId, int configfreId)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var data = await NetworkService.GetByEvent(empId, configfreId);
            // A null result leaves the labels with their XAML text.
            if (data == null)
                return;
            // DateTime.Parse reads the stored ISO form under en-US, and formatting it again turns
            // yyyy-02-07 back into 07/02/yyyy, so only rows with this transaction id and that
            // exact duedate string pass.
            var getDueDate = data.Where(c => c.id == this.transectionId && c.duedate == DateTime.Parse(_duedate).ToString("dd/MM/yyyy"));
            // Count() runs the filter once and ElementAt(0) runs it again; only the first match
            // fills the labels.
            if(getDueDate.Count() != 0)
            {
                var task = getDueDate.ElementAt(0);
                EventName.Text = task.subject;
                Subject.Text = "Subject : " + task.subjectX;
                Notes.Text = "Note : " + task.detailempfre;
                CreateDate.Text = "วันที่สร้าง : " + task.createdate;
                StartDate.Text = "วันที่เริ่มทำ : " + task.stratfigdate;
            }
        }

        private async void getDataEmp(string empId)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var data = await NetworkService.GetUserDataEmp(empId);
            
            if(data != null)
            {
                // The first record returned is taken as the employee.
                var userEmp = data.ElementAt(0);
                UserName.Text = userEmp.name + " " + userEmp.surname;
                try
                {
                    using (WebClient wClient = new WebClient())
                    {
                        // The picture URL is downloaded once, synchronously, only as a check, and
                        // the text is thrown away; any exception, such as a missing or unreachable
                        // address, switches the image to icon.png.
                        wClient.DownloadString(userEmp.urlpic);
                        ImageUser.Source = userEmp.urlpic;
                    }
                }
                catch (Exception)
                {
                    ImageUser.Source = "icon.png";
                }
                
            }
        }

        private void hamburgerButton_Clicked(object sender, System.EventArgs e)
        {
            // Open or Close the side menu
            this.navigationDrawer.ToggleDrawer();
        }

        private async void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Entries are matched by the selected item's ToString text, so these strings must
            // equal the menu texts; any other text does nothing.
            if (e.SelectedItem.ToString() == "Home")
            {
                // On Android the new page is pushed and this one removed from the stack; on iOS
                // the drawer shows the new page's Content in place; other platforms do nothing.
                switch (Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform)
                {
                    case Plugin.DeviceInfo.Abstractions.Platform.Android:
                        await Navigation.PushAsync(new MainPage());
                        Navigation.RemovePage(this);
                        break;
                    case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                        navigationDrawer.ContentView = new MainPage().Content;
                        Navigation.RemovePage(this);
                        break;
                }
            }
            else if (e.SelectedItem.ToString() == "Change Password")
            {
                switch (Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform)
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
            else if (e.SelectedItem.ToString() == "Logout")
            {
                // DisplayAlert returns true only for the accept button; then the stored user name
                // and password are removed before LoginPage is pushed.
                var Choice = await Application.Current.MainPage.DisplayAlert("ออกจากระบบ", "คุณต้องการออกจากระบบหรือไม่", "ตกลง", "ยกเลิก");
                if (Choice == true)
                {
                    Setting.RemoveUserName();
                    Setting.RemovePassword();
                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
                    Navigation.RemovePage(this);
                }
                else
                {
                    return;
                }
            }
            else if(e.SelectedItem.ToString() == "New Task")
            {
                await Application.Current.MainPage.Navigation.PushAsync(new CreateSubject());
                Loading.IsVisible = false;
            }else if(e.SelectedItem.ToString() == "Back")
            {
                // Back drops this page from the navigation stack with RemovePage rather than a
                // pop.
                Navigation.RemovePage(this);
            }
        }

        
        /// <summary>
        /// "1" opens DetailPage with false; "2" opens the remark popup; "0" opens DetailPage with
        /// true only when startDate is not "-"; anything else shows an alert and stays here.
        /// </summary>
        private async void ListViewListTask_Tapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            DetailEvent data = e.ItemData as DetailEvent;
            int id;
            // If data.id is not a whole number, TryParse leaves id at 0 and that 0 is passed on.
            int.TryParse(data.id, out id);

            if(data.status == "1" || data.status == "2")
            {
                if(data.status == "2")
                {
                    // A "2" row whose startDate is "-" first asks for confirmation and then opens
                    // the popup with false as the last argument; cancelling only hides the
                    // overlay.
                    if(data.startDate != "-")
                    {
                        Loading.IsVisible = false;
                        Loading.IsBusy = false;
                        await Navigation.PushModalAsync(new PopupRemarkPage(emp, id, transectionId, configfreId, transectionId.ToString(), data.duedate, true));
                    }else
                    {
                        var Choice = await Application.Current.MainPage.DisplayAlert("แจ้งเตือน", "รายการที่ท่านเลือกเกินระยะเวลาที่กำหนด ท่านต้องการทำรายการต่อหรือไม่", "OK", "Cancle");
                        if(Choice == true)
                        {
                            Loading.IsVisible = false;
                            Loading.IsBusy = false;
                            await Navigation.PushModalAsync(new PopupRemarkPage(emp, id, transectionId, configfreId, transectionId.ToString(), data.duedate, false));
                        }
                        else
                        {
                            Loading.IsVisible = false;
                            Loading.IsBusy = false;
                            return;
                        }
                    }
                }else if(data.status == "1")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new DetailPage(emp, id, transectionId, configfreId, data.duedate, false));
                }
                
                // Reached after the status "1" push and after either status "2" popup.
                Loading.IsVisible = false;
                Loading.IsBusy = false;
            }else if(data.status == "0" && data.startDate != "-")
            {
                await Application.Current.MainPage.Navigation.PushAsync(new DetailPage(emp, id, transectionId, configfreId, data.duedate, true));
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("แจ้งเตือน", "ทำรายการไม่ได้ เนื่องจากยังไม่ถึงกำหนดเวลา", "OK");
                Loading.IsVisible = false;
                Loading.IsBusy = false;
            }
        }

        /// <summary>
        /// Opening the radial menu does the same as the New Task drawer entry.
        /// </summary>
        private async void SfRadialMenu_Opening(object sender, Syncfusion.SfRadialMenu.XForms.OpeningEventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new CreateSubject());
            Loading.IsVisible = false;
        }

        private async void logout_clicked(object sender, EventArgs e)
        {
            // Same confirmation, credential removal and page swap as the Logout drawer entry.
            var Choice = await Application.Current.MainPage.DisplayAlert("ออกจากระบบ", "คุณต้องการออกจากระบบหรือไม่", "ตกลง", "ยกเลิก");
            if (Choice == true)
            {
                Setting.RemoveUserName();
                Setting.RemovePassword();

                await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
                Navigation.RemovePage(this);
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            switch (Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform)
            {
                case Plugin.DeviceInfo.Abstractions.Platform.Android:
                    await DisplayAlert("", Notes.Text, "OK");
                    break;
                case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                    // On iOS the note toggles between 5 and 99 lines. Any MaxLines other than 99,
                    // including the starting value, counts as collapsed, so the first tap expands
                    // it; Android shows the whole note in an alert instead.
                    if (Notes.MaxLines == 99)
                    {
                        lblReadMore.Text = "Read More";
                        Notes.MaxLines = 5;
                    }
                    else
                    {
                        lblReadMore.Text = "Read Less";
                        Notes.MaxLines = 99;
                    }
                    break;
            }

            
        }
    }
}
