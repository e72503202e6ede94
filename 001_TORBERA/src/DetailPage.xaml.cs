/*
 * Shows one scheduled task for an employee and records its completion with a note and photos. When
 * the page appears it loads the employee's name and photo and the task's details from
 * NetworkService. If the page was opened for an already-done task, it shows the saved note and
 * pictures read-only. Otherwise, the first photo creates a transaction header on the server; each
 * photo then gets the next picture id, is registered by URL, uploaded to the file server and
 * listed. Save sends the note to update that header, while Cancel and Back only close the page.
 * The handlers share state through transHeaderId, takePhotofist, ImageFile and the date parts
 * captured in the constructor.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Plugin.DeviceInfo;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;
using Plugin.Connectivity;
using Com.OneSignal;
namespace TORBERA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPage : ContentPage
    {
        string emp;
        int freId;
        /// <summary>
        /// Sent to the server as the frequency id in getByEvent. freId instead filters the returned
        /// events and names the upload folder.
        /// </summary>
        int conffreId;
        int trnId;
        /// <summary>
        /// Header id returned by PostHeader on the first photo. It is reused for every later photo
        /// and for the picture list, and Save parses it to an int.
        /// </summary>
        string transHeaderId;
        /// <summary>
        /// When true, getByEvent loads the existing transaction and locks the page into read-only
        /// mode.
        /// </summary>
        bool displayStatus;
        public MediaFile ImageFile;
        /// <summary>
        /// Stays true until the first photo posts a header, so later photos reuse the same header.
        /// Save sets it back to true.
        /// </summary>
        bool takePhotofist = true;
        /// <summary>
        /// These date parts are captured once in the constructor. The upload folder and picture URL
        /// therefore use the day the page was created, not the day the photo is taken.
        /// </summary>
        string dateNow;
        string monthNow;
        string yearNow;
        string pictureId;

        /// <summary>
        /// Due date rewritten from day/month/year to year-month-day form for PostHeader.
        /// </summary>
        string _duedate;

        #region
        public DetailPage(string _empId,int transtionId,int frequenctId,int configferId,string duedate,bool Active)
        {
            // Forces en-US on the current thread so culture-sensitive formatting does not follow
            // the device locale.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");


            InitializeComponent();
            Loading.IsVisible = true;
            Loading.IsBusy = true;
            dateNow = System.DateTime.Now.ToString("dd", new CultureInfo("EN"));
            monthNow = System.DateTime.Now.ToString("MM", new CultureInfo("EN"));
            yearNow = System.DateTime.Now.ToString("yyyy", new CultureInfo("EN"));

            emp = _empId;
            freId = frequenctId;
            conffreId = configferId;
            trnId = transtionId;
            displayStatus = Active;
            // ParseExact throws FormatException unless duedate matches dd/MM/yyyy exactly, so a
            // badly formatted date makes page construction fail.
            var parseDate = DateTime.ParseExact(duedate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            _duedate = parseDate.ToString("yyyy-MM-dd", new CultureInfo("EN"));

            // Save and Cancel stay hidden until TakePhoto_Clicked has produced a photo.
            buttonSave.IsVisible = false;
            buttonCancel.IsVisible = false;
            // Drawer menu entries. listView_ItemSelected matches them by their ToString text.
            var list = listNavigation.GetlistNavigation();
            listView.ItemsSource = list;
        }

        #endregion

        protected override void OnAppearing()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            
            DateNow.Text = System.DateTime.Now.ToString("dd/MM/yyyy", new CultureInfo("EN"));
            // Both loaders are async void and are not awaited, so they run concurrently and finish
            // after base.OnAppearing. They reload every time the page reappears.
            getDataEmp(empId._empId);
            getByEvent(emp, conffreId);
            base.OnAppearing();
        }


        #region ดึงข้อมูลตาม GetByEvent
        private async void getDataEmp(string empId)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var getListEmp = await NetworkService.GetUserDataEmp(empId);

            // A null result leaves the name and photo unchanged. Otherwise only the first record
            // is used.
            if (getListEmp != null)
            {
                var userEmp = getListEmp.ElementAt(0);
                UserName.Text = userEmp.name + " " + userEmp.surname;

                #region try รูป

                try
                {
                    // DownloadString is used as a reachability probe for the photo URL. Any
                    // exception, such as an unreachable host or an HTTP error, falls back to the
                    // bundled icon.png.
                    using (WebClient webclient = new WebClient())
                    {
                        webclient.DownloadString(userEmp.urlpic);
                        ImageUser.Source = userEmp.urlpic;
                    }
                }
                catch (Exception)
                {
                    ImageUser.Source = "icon.png";
                }






                #endregion

            }
        }

        private async void getByEvent(string empId,int frequencyId)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var byEvents = await NetworkService.GetByEvent(empId, frequencyId) ;
            // Keeps only events whose id equals freId. A null response makes filterList null, so
            // the whole block is skipped.
            var filterList = byEvents?.Where(c=>c.id == freId);
            if (filterList != null && filterList.Count() != 0)
            {
               var task = filterList.ElementAt(0);

                EventName.Text = task.subject;
                Subject.Text = "Subject : " + task.subjectX;
                Notes.Text = "Note : " + task.detailempfre;
                CreateDate.Text = "วันที่สร้าง : " + task.createdate;
                StartDate.Text = "วันที่เริ่มทำ : " + task.stratfigdate;


                // Read-only mode for a task that already has a transaction, identified by trnId.
                if (displayStatus == true)
                {
                    var getTran = await NetworkService.GetTransection(trnId);

                    // When a transaction is found, its date and due date replace the two date
                    // labels, the note is locked, all action buttons are hidden, and pictures are
                    // listed by trnId.
                    if (getTran.Count() != 0)
                    {
                        var trn = getTran.ElementAt(0);

                        txt_Note.Text = trn.note;
                        txt_Note.IsEnabled = false;
                        CreateDate.Text = "วันที่ทำ : " + trn.datetime;
                        StartDate.Text = "Duedate : " + trn.duedate;
                        buttonTakePhoto.IsVisible = false;
                        buttonSave.IsVisible = false;
                        buttonCancel.IsVisible = false;
                        GetPictureToList(trnId.ToString());
                    }
                }



            }

            // The loading indicator is cleared here whether or not an event matched.
            Loading.IsVisible = false;
            Loading.IsBusy = false;

        }



        #endregion

        #region Menu
        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        private async void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem.ToString() == "Home")
            {
                // On Android, MainPage is pushed and this page removed. On iOS, the drawer's
                // content is swapped instead of navigating.
                if (CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.Android)
                {
                    await Navigation.PushAsync(new MainPage());
                    Navigation.RemovePage(this);
                }
                else if (CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.iOS)
                {
                    navigationDrawer.ContentView = new MainPage().Content;
                    Navigation.RemovePage(this);
                }
 
            }
            else if (e.SelectedItem.ToString() == "Change Password")
            {

                if (CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.Android)
                {
                    navigationDrawer.IsOpen = false;
                    await Navigation.PushAsync(new ChangePasswordsPage());
                }
                else if (CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.iOS)
                {
                    navigationDrawer.IsOpen = false;
                    navigationDrawer.ContentView = new ChangePasswordsPage().Content;
                }

            }
            else if (e.SelectedItem.ToString() == "Logout")
            {
                var confirm = await Application.Current.MainPage.DisplayAlert("ออกจากระบบ", "คุณต้องการออกจากระบบหรือไม่", "ตกลง", "ยกเลิก");
                if (confirm)
                {
                    // Logout removes the push player id, clears stored credentials, pushes
                    // LoginPage and then removes this page.
                    await NetworkServicePushNotic.DeletePlayerId(empId._empId, empId.playerId);
                    Setting.RemoveUserName();
                    Setting.RemovePassword();

                    await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());

                    Navigation.RemovePage(this);
                    return;
                }

            }
            else if (e.SelectedItem.ToString() == "Back")
            {
                Navigation.RemovePage(this);
                return;
            }

        }

        #endregion

        #region Code-Behind

        [Obsolete]
        private async void ListViewListTask_Tapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            // ItemData is cast to PostPicture. Its URL is probed with a download first, so an
            // unreachable file shows an alert instead of opening the external viewer.
            PostPicture item = e.ItemData as PostPicture;


            try
            {

                using (WebClient webclient = new WebClient())
                {
                    webclient.DownloadString(item.url);
                    Device.OpenUri(new Uri(item.url));
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("ผิดพลาด", "ไม่พบรายการที่ท่านเลือก", "OK");
            }

        }

        private async void TakePhoto_Clicked(object sender, EventArgs e)
        {
            // A note is required before a photo can be taken. Only null is rejected, so an empty
            // string passes.
            if (txt_Note.Text != null)
            {
                
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("No Camera", ":( No camera avaiable", "Close");
                    return;
                }

                //ตรวจสอบ object ว่ามีการใช้งานหรือไม่
                if (ImageFile != null)
                {
                    // Disposes the previous photo before ImageFile is overwritten by the new
                    // capture.
                    ImageFile.Dispose();
                }



                // The first photo creates the header with status "InActive" and today's date, and
                // later photos attach to the id it returns.
                if (takePhotofist == true)
                {

                    transHeaderId = await NetworkService.PostHeader(emp, freId, "-", txt_Note.Text, "", "InActive", _duedate, emp, "-", "-", DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("EN")), "");
                    takePhotofist = false;
                }

                // The server's number plus one becomes this picture's id and file-name suffix. For
                // example, header "57" with a returned value of 2 gives picture id 3 and file name
                // "573".
                int idPicture = await NetworkService.GetIdPicture(transHeaderId);
                idPicture = idPicture + 1;


                ImageFile = await CrossMedia.Current.TakePhotoAsync(
                    new StoreCameraMediaOptions
                    {
                        SaveToAlbum = true,
                        Name = transHeaderId + idPicture.ToString(),
                        Directory = "CCPWS",
                        PhotoSize = PhotoSize.Custom,
                        CustomPhotoSize = 40,
                        CompressionQuality = 40
                    }

                    );

                // A cancelled capture returns null, so no picture is posted. A header created just
                // before this stays in place.
                if (ImageFile == null)
                    return;

                string httpurl = Path.GetFileName(ImageFile.Path);

                // Built from the same year/month/employee/freId path that FN_UploadImage sends as
                // its subfolder, so the recorded URL points where the upload stores the file.
                string url_pic = "http://files.example/uploadfile/V2/WORKSMART/File/" + $"{yearNow}/{monthNow}/{emp}/{freId}/" + httpurl;

                // The picture record is posted before the file upload finishes. An upload failure
                // only shows an alert and does not remove this record.
                await NetworkService.PostPicture(transHeaderId, idPicture, url_pic, "InActive", emp);

                Loading.IsVisible = true;
                Loading.IsBusy = true;
                await FN_UploadImage();
                // Waits two seconds after the upload before re-reading the picture list.
                await Task.Delay(2000);

                GetPictureToList(transHeaderId);

                // GetPictureToList has already reached its await at this point. The button is
                // disabled here and re-enabled when that fetch completes.
                buttonTakePhoto.IsEnabled = false;
                buttonSave.IsVisible = true;
                buttonCancel.IsVisible = true;
                takePhotofist = false;
            }
            else
            {
                await DisplayAlert("CYDEVEX แจ้งเตือน", "กรุณากรอกหมายเหตุรายการ", "OK");
            }

        }

        /// <summary>
        /// Uploads the current ImageFile as the multipart field "file", with its quoted path as the
        /// file name. Any failure, including a non-success status from EnsureSuccessStatusCode, is
        /// caught and shown in an alert and not rethrown, so TakePhoto_Clicked carries on.
        /// </summary>
        private async Task FN_UploadImage()
        {
            try
            {



                using (var MultipartFormData = new MultipartFormDataContent())
                using (HttpClient client = new HttpClient())
                {
                    MultipartFormData.Add(new StreamContent(ImageFile.GetStream()), "\"file\"", "\"" + ImageFile.Path + "\"");

                    string subFolder = $"{yearNow}/{monthNow}/{emp}/{freId.ToString()}";

                    var response = await client.PostAsync("http://files.example/uploadfile/V2/api/File/Upload?projectname=WORKSMART&subfolder=" + subFolder, MultipartFormData);
                    response.EnsureSuccessStatusCode();


                    await response.Content.ReadAsStringAsync();
                }

            }
            catch (Exception er)
            {
                await DisplayAlert("Error UploadImage", "Can't upload image to server. Pleass capture screen send to IT Support." + er.Message, "OK");
            }

        }

        /// <summary>
        /// The argument is a transaction id (the header id or trnId), not a picture id. Completing
        /// this fetch also clears the loading indicator and re-enables the photo button.
        /// </summary>
        private async void GetPictureToList(string idPicture)
        {
            var getPic = await NetworkService.GetPicture(idPicture);

            listViewDailyReport.ItemsSource = getPic;
            Loading.IsVisible = false;
            Loading.IsBusy = false;
            buttonTakePhoto.IsEnabled = true;
        }

        [Obsolete]
        private async void listViewDailyReport_Tapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            PostPicture item = e.ItemData as PostPicture;


            try
            {

                using (WebClient webclient = new WebClient())
                {
                    webclient.DownloadString(item.url);
                    Device.OpenUri(new Uri(item.url));
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("ผิดพลาด", "ไม่พบรายการที่ท่านเลือก", "OK");
            }

        }

        private async void buttonSave_Clicked(object sender, EventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            Loading.IsVisible = true;
            Loading.IsBusy = true;
            // Connectivity is checked before anything is disabled or sent. Without a connection,
            // the loading indicator is cleared and the page stays usable.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Loading.IsVisible = false;
                Loading.IsBusy = false;
                await DisplayAlert("Connectivity Error", "กรุณาตราวจสอบ Internet ของท่าน", "OK");
                return;
            }
            else
            {
                buttonTakePhoto.IsEnabled = false;
                buttonSave.IsEnabled = false;
                buttonCancel.IsEnabled = false;

                int transId;
                // If transHeaderId is null or not numeric, TryParse leaves transId at 0.
                Int32.TryParse(transHeaderId, out transId);
                if (txt_Note.Text != null)
                {


                    await NetworkService.PutTranstionHeader(transId, txt_Note.Text);
                    // Resetting the flag means another capture on this page instance would create
                    // a new header. The page is removed right after this.
                    takePhotofist = true;
                    await Application.Current.MainPage.DisplayAlert("Save", "คุณได้ทำการบันทึกรายการสำเร็จ", "OK");
                    Loading.IsVisible = false;
                    Loading.IsBusy = false;
                    Navigation.RemovePage(this);
                }
            }
        }

        private async void buttonCancel_Clicked(object sender, EventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var confirm = await Application.Current.MainPage.DisplayAlert("ยกเลิก", "คุณต้องการยกเลิกรายการหรือไม่", "ตกลง", "ยกเลิก");
            if (confirm)
            {

                // Cancel only closes the page. A header or pictures already posted for this task
                // are left on the server.
                Navigation.RemovePage(this);

            }
        }
        #endregion

        /// <summary>
        /// Same logout sequence as the drawer's Logout entry.
        /// </summary>
        private async void logout_clicked(object sender, EventArgs e)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var confirm = await Application.Current.MainPage.DisplayAlert("ออกจากระบบ", "คุณต้องการออกจากระบบหรือไม่", "ตกลง", "ยกเลิก");
            if (confirm)
            {
                await NetworkServicePushNotic.DeletePlayerId(empId._empId, empId.playerId);
                Setting.RemoveUserName();
                Setting.RemovePassword();

                await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());

                Navigation.RemovePage(this);
                return;
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.iOS)
            {
                    // On iOS, a MaxLines value of 99 marks the expanded state, and each tap
                    // toggles between 5 and 99 lines. On Android, the full note is shown in an
                    // alert instead.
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
                
            }
            else if (CrossDeviceInfo.Current.Platform == Plugin.DeviceInfo.Abstractions.Platform.Android)
            {
                await DisplayAlert("",Notes.Text,"OK");
            }


        }


    }
}
