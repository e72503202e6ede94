// Stand-in for Syncfusion.SfBadgeView.XForms, which no registry here serves: only what the app uses.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public enum BadgeType { None }

    public enum BadgePosition { BottomRight }

    public enum BadgeIcon { Available }

    public class BadgeSetting
    {
        public BadgeType BadgeType { get; set; }
        public Point Offset { get; set; }
        public BadgePosition BadgePosition { get; set; }
        public BadgeIcon BadgeIcon { get; set; }
    }

    /// <summary>
    /// Shows its Content; with BadgeType None no badge is drawn over it.
    /// </summary>
    public class SfBadgeView : ContentView
    {
        public SfBadgeView()
        {
            SyncfusionLicenseProvider.ValidateLicense();
        }

        public BadgeSetting BadgeSettings { get; set; }
    }
}
