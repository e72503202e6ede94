// Stand-in for Syncfusion.SfPullToRefresh.XForms, which no registry here serves: only what the app uses.
using System;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    public enum TransitionType { SlideOnTop }

    /// <summary>
    /// Holds the pullable content; pulling it down raises Refreshing.
    /// </summary>
    public class SfPullToRefresh : ContentView
    {
        public SfPullToRefresh()
        {
            SyncfusionLicenseProvider.ValidateLicense();
        }

        public View PullableContent { get => Content; set => Content = value; }
        public Color ProgressBackgroundColor { get; set; }
        public Color ProgressStrokeColor { get; set; }
        public double RefreshContentHeight { get; set; }
        public double RefreshContentWidth { get; set; }
        public TransitionType TransitionMode { get; set; }
        public bool IsRefreshing { get; set; }

        public event EventHandler Refreshing;

        /// <summary>
        /// A pull of the content down.
        /// </summary>
        public void Pull()
        {
            Refreshing?.Invoke(this, EventArgs.Empty);
        }
    }
}
