// Stand-in for Syncfusion.SfBusyIndicator.XForms, which no registry here serves: only what the app uses.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum BusyAnimation { Ball }

    /// <summary>
    /// Shows its Title while IsBusy.
    /// </summary>
    public class SfBusyIndicator : View
    {
        public SfBusyIndicator()
        {
            SyncfusionLicenseProvider.ValidateLicense();
        }

        public string Title { get; set; }
        public BusyAnimation AnimationType { get; set; }
        public double ViewBoxHeight { get; set; }
        public double ViewBoxWidth { get; set; }
        public Color TextColor { get; set; }
        public bool IsBusy { get; set; }
    }
}
