/*
 * Shows a modal page for writing one note against a transaction's due date. The constructor copies
 * its arguments into static fields, then loads any existing note for that transaction whose
 * DueDate matches and puts it in txtremark. Saving posts the trimmed text as an Active
 * RemarkColorBlackModel. When a record with an EmpId comes back, the page closes the modal and
 * pushes a DetailPage built from the same fields. Because the fields are static, every instance
 * shares them, and the most recent constructor call wins.
 */
using System.Collections.Generic;
using System.Linq;
using TORBERA.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORBERA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupRemarkPage : ContentPage
    {
        /// <summary>
        /// Static fields, read later by getData and Save_Remark; opening a second popup overwrites
        /// the values of the first.
        /// </summary>
        static string emp;
        static int trnId;
        static int transectionId;
        static int configfreId;
        static string idTransection;
        static string duedateTransection;
        static bool status;


        public PopupRemarkPage(string Hemp, int id, int HtransectionId, int HconfigfreId, string HidTransection,
            string HduedateTransection, bool Hstatus)
        {
			emp = Hemp;
            trnId = id;
            transectionId = HtransectionId;
            configfreId = HconfigfreId;
            idTransection = HidTransection;
            duedateTransection = HduedateTransection;
            status = Hstatus;

            // Must run before getData, which writes to txtremark.
            InitializeComponent();
            // An async void call: the constructor returns before the note arrives, and nothing
            // awaits its exceptions.
            getData();

        }

        async void getData()
        {
            // The incoming due date must be exactly dd/MM/yyyy, or ParseExact throws
            // FormatException. It is rewritten as yyyy-MM-dd so it can be compared with the
            // DueDate strings from the service.
            var myDate = System.DateTime.ParseExact(duedateTransection, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            var _duedate = myDate.ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("EN"));
            IEnumerable<RemarkColorBlackModel> result = (await NetworkService.GetRemarkColorBlack(idTransection)).Where(c => c.DueDate == _duedate);
         
            // If several notes match, only the first is shown; if none match, the editor stays
            // empty.
            if (result.Count() > 0)
            {
                txtremark.Text = result.ElementAt(0).Note;
            }

        }

        private async void Save_Remark(object sender, System.EventArgs e)
        {
            // Null or whitespace-only text is not posted; the else branch shows an alert instead.
            if ((txtremark.Text ?? "").Trim() != "")
            {
                
                var myDate = System.DateTime.ParseExact(duedateTransection, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                var _duedate = myDate.ToString("yyyy-MM-dd", new System.Globalization.CultureInfo("EN"));
             
                // The note is linked to the transaction through idEmpFrequency, with the employee
                // as both creator and editor.
                var objResult = await NetworkService.PostRemarkColorBlack(new RemarkColorBlackModel
                {
                    EmpId = emp,
                    DueDate = _duedate,
                    idEmpFrequency = idTransection,
                    Note = txtremark.Text.Trim(),
                    Status = "Active",
                    CreateUser = emp,
                    EditUser = emp,
                    Remark = "-",
                });
                // A returned record with a null EmpId leaves the popup open with no message.
                if (objResult.EmpId != null)
                {
                    await Application.Current.MainPage.DisplayAlert("แจ้งเตือน", "ทำรายการสำเร็จ", "OK");
                    // The modal is popped before the push, so DetailPage goes onto the main
                    // NavigationPage stack, built from the static fields.
                    await Navigation.PopModalAsync(false);
                    await Application.Current.MainPage.Navigation.PushAsync(new DetailPage(emp, trnId,
                        transectionId, configfreId, duedateTransection, status));
                }

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("แจ้งเตือน", "กรุณากรอกหมายเหตุ", "OK");
            }
        }

        /// <summary>
        /// Closes the popup without saving.
        /// </summary>
        private async void Clear_Clicked_1(object sender, System.EventArgs e)
        {
            await Navigation.PopModalAsync(false);
        }
    }
}
