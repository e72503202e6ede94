// Stand-in for Syncfusion.SfProgressBar.XForms, which no registry here serves: only what the app uses.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    public class SfLinearProgressBar : View
    {
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(double), typeof(SfLinearProgressBar), 0d);

        public SfLinearProgressBar()
        {
            SyncfusionLicenseProvider.ValidateLicense();
        }

        /// <summary>
        /// This stub draws no bar for Progress, unlike Syncfusion, which fills its track to it.
        /// </summary>
        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public Color ProgressColor { get; set; }
        public double TrackHeight { get; set; }
    }
}
