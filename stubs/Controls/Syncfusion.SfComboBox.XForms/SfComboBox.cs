// Stand-in for Syncfusion.SfComboBox.XForms, which no registry here serves: only what the app uses.
using System.Collections;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    /// <summary>
    /// Offers the items of DataSource, each shown by its DisplayMemberPath property; picking one sets SelectedItem
    /// and Text.
    /// </summary>
    public class SfComboBox : View
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox));

        object selectedItem;

        public SfComboBox()
        {
            SyncfusionLicenseProvider.ValidateLicense();
        }

        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public string DisplayMemberPath { get; set; }
        public string NoResultsFoundText { get; set; }
        public string Text { get; set; }

        public object SelectedItem
        {
            get => selectedItem;
            set { selectedItem = value; Text = value == null ? null : Show(value); }
        }

        /// <summary>
        /// The text that item shows in the list.
        /// </summary>
        public string Show(object item)
        {
            var member = DisplayMemberPath == null ? null : item.GetType().GetProperty(DisplayMemberPath);
            return (member == null ? item : member.GetValue(item))?.ToString();
        }
    }
}
