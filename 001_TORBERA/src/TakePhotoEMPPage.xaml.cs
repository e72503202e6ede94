/*
 * Lets the user capture a new profile photo with the device camera and upload it. The page first
 * shows the current picture, fetched through NetworkService, and opens the camera both when it is
 * built and on each appearing. A captured photo replaces the preview and sets takePhotoFirst,
 * which Save requires before it uploads. The upload posts the image as multipart form data, stores
 * the new picture URL through NetworkService.PutEmpUrl, then closes the page in a way that depends
 * on the platform. ImageFile, fileName and the two flags are shared by all these handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Net.Http;
using System.Net;
using System.Resources;
using Syncfusion.ListView.XForms;
using TORBERA;
using Plugin.DeviceInfo;

namespace TORBERA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TakePhotoEMPPage : ContentPage
    {
        /// <summary>
        /// Holds the last captured photo. Its stream feeds both the preview and the upload, and it
        /// is disposed before a new capture replaces it.
        /// </summary>
        public MediaFile ImageFile;
        private string dateNow, monthNow, yearNow;
        private string fileName;
        private bool takePhotoFirst;
        private bool takingPhoto;

        public TakePhotoEMPPage()
        {
            InitializeComponent();
            // The fixed "EN" culture keeps these digits in Gregorian form whatever the device
            // culture is.
            dateNow = DateTime.Now.ToString("dd", new System.Globalization.CultureInfo("EN"));
            monthNow = DateTime.Now.ToString("MM", new System.Globalization.CultureInfo("EN"));
            yearNow = DateTime.Now.ToString("yyyy", new System.Globalization.CultureInfo("EN"));
            // The name is the employee id followed by 14 digits laid out as dd, MM, yyyy and
            // HHmmss (2+2+4+6).
            fileName = empId._empId + dateNow + monthNow + yearNow + DateTime.Now.ToString("HHmmss", new System.Globalization.CultureInfo("EN"));
            getDataEmp(empId._empId);
            // The constructor and OnAppearing both start a capture, and the takingPhoto guard lets
            // only the first one through while it is running.
            FN_TakePhoto();
            
        }

        protected override void OnAppearing()
        {
            getDataEmp(empId._empId);
            FN_TakePhoto();
            base.OnAppearing();
        }

        private void Save_Clicked(object sender, EventArgs e)
        {
            // takePhotoFirst is set only when the preview reads the captured stream, so Save does
            // nothing until a photo is shown.
            if (takePhotoFirst)
            {
                FN_UploadImage();
            }
        }

        private async void Cancle_Clicked(object sender, EventArgs e)
        {
            fn_platform_close();
        }

        /// <summary>
        /// On iOS a new MainPage is pushed, on Android this page is popped, and on any other
        /// platform nothing happens.
        /// </summary>
        private async void fn_platform_close()
        {
            switch (CrossDeviceInfo.Current.Platform)
            {
                case Plugin.DeviceInfo.Abstractions.Platform.iOS:
                    //act ios code
                    await Application.Current.MainPage.Navigation.PushAsync(new MainPage());
                    break;

                case Plugin.DeviceInfo.Abstractions.Platform.Android:
                    //act android code
                    await Navigation.PopAsync();
                    break;
            }
        }

        private void TakePhoto_Clicked(object sender, EventArgs e)
        {
            // Only the time part is refreshed here, while the date parts keep the values taken
            // when the page was built.
            fileName = empId._empId + dateNow + monthNow + yearNow + DateTime.Now.ToString("HHmmss", new System.Globalization.CultureInfo("EN"));
            FN_TakePhoto();
        }
        private async void getDataEmp(string empId)
        {
            List<Checklogin> itemEmp = await NetworkService.GetUserDataEmp(empId);
            // A null or empty result leaves the current image as it is, and only the first record
            // is used.
            if (itemEmp != null && itemEmp.Count > 0)
            {
                Checklogin userEmp = itemEmp.ElementAt(0);

                try
                {
                    using (WebClient wc = new WebClient())
                    {
                        // Downloading the URL once confirms that it answers before it becomes the
                        // image source, and any failure falls back to icon.png.
                        wc.DownloadString(userEmp.urlpic);
                        MainImage.Source = userEmp.urlpic;
                    }
                }
                catch (Exception)
                {
                    MainImage.Source = "icon.png";
                }

            }
        }

        private async void FN_UploadImage()
        {
            try
            {
                using (MultipartFormDataContent form = new MultipartFormDataContent())
                using (HttpClient client = new HttpClient())
                {
                    // The form field is named "file" and carries the local path, quoted, as its
                    // file name.
                    form.Add(new StreamContent(ImageFile.GetStream()), "\"file\"", $"\"{ImageFile.Path}\"");

                    string projectname = "Profile";
                    string subFilename = empId._empId;
                    // The stored URL below reuses the same project and subfolder values and adds
                    // fileName plus ".jpg".
                    var response = await client.PostAsync($"http://cydevex-info2.example/uploadfile/V2/api/File/Upload?projectname={projectname}&subfolder={subFilename}", form);
                    // A status that is not a success throws here, and the catch shows the error
                    // alert.
                    response.EnsureSuccessStatusCode();

                    await response.Content.ReadAsStringAsync();
                    // The success alert and the close happen only when PutEmpUrl returns a
                    // non-empty string; otherwise the page stays open without any message.
                    if (!string.IsNullOrEmpty(await NetworkService.PutEmpUrl(empId._empId, "http://cydevex-info2.example/uploadfile/V2/" + projectname + "/File/" + subFilename + "/" + fileName + ".jpg")))
                    {

                        await Application.Current.MainPage.DisplayAlert("CYDEVEX Calendar", "คุณได้ทำการเปลี่ยนรูป Profile สำเร็จ", "OK");
                        fn_platform_close();
                    }
                }
            }
            catch (Exception ex)
            {

                await DisplayAlert("Error UploadImage", $"Can't upload image to server. Pleass capture screen send to IT Support.{ex.Message}", "OK");
            }
        }

        private async void FN_TakePhoto()
        {
            // One capture at a time: the constructor and the page's first appearing both ask for one.
            if (takingPhoto)
                return;
            takingPhoto = true;
            try
            {

                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("No Camera", ":( No camera avaiable", "Close");
                    return;
                }

                if (ImageFile != null)
                {
                    // The flag is cleared before disposal, so Save cannot upload the old file
                    // before a new preview loads.
                    takePhotoFirst = false;
                    ImageFile.Dispose();
                }

                ImageFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = false,
                    Name = fileName,
                    Directory = "CYDEVEXCalendar",
                    PhotoSize = PhotoSize.Custom,
                    CustomPhotoSize = 50,
                    CompressionQuality = 50
                });
                // Null here means no photo came back from the camera.
                if (ImageFile == null)
                    takePhotoFirst = false;
                else
                {

                    Console.WriteLine(ImageFile.AlbumPath);
                    // The stream factory runs when the image control reads it, so the flag is set
                    // only once the preview has loaded.
                    MainImage.Source = ImageSource.FromStream(() =>
                    {                        
                        takePhotoFirst = true;
                        return ImageFile.GetStream();
                    });                    
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("Request exception: " + ex.Message);
                await DisplayAlert("Error TakePhoto", $"Can't take photo.{ex.Message}", "OK");
            }
            finally
            {
                // The guard is reset on every exit, including the no-camera return and exceptions.
                takingPhoto = false;
            }
        }


    }
}
