// Stand-in for Syncfusion.SfListView.XForms, which no registry here serves: only what the app uses.
using System;
using System.Collections;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode { Height }

    public enum Orientation { Horizontal }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; set; }
    }

    /// <summary>
    /// Shows each item of ItemsSource through ItemTemplate; a tap on an item raises ItemTapped with that item.
    /// </summary>
    public class SfListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView));

        public SfListView()
        {
            SyncfusionLicenseProvider.ValidateLicense();
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get; set; }
        public Color SelectionBackgroundColor { get; set; }
        public double ItemSize { get; set; }
        public Thickness ItemSpacing { get; set; }
        public AutoFitMode AutoFitMode { get; set; }
        public Orientation Orientation { get; set; }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        /// <summary>
        /// A tap on the row of item.
        /// </summary>
        public void Tap(object item)
        {
            ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item });
        }
    }
}
