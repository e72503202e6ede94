// Stand-in for Syncfusion.SfNavigationDrawer.XForms, which no registry here serves: only what the app uses.
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfNavigationDrawer.XForms
{
    /// <summary>
    /// The main view always shows; the drawer's header, menu and footer show only while it is open.
    /// </summary>
    public class SfNavigationDrawer : Grid
    {
        View contentView, drawerHeaderView, drawerContentView, drawerFooterView;
        bool isOpen;

        public SfNavigationDrawer()
        {
            SyncfusionLicenseProvider.ValidateLicense();
        }

        /// <summary>
        /// This stub only stores the drawer sizes and never uses them to lay out the views, unlike
        /// Syncfusion, where DrawerWidth sets how wide the drawer opens.
        /// </summary>
        public double DrawerWidth { get; set; }
        public double DrawerHeaderHeight { get; set; }
        public double DrawerFooterHeight { get; set; }

        public View ContentView { get => contentView; set => Put(ref contentView, value); }
        public View DrawerHeaderView { get => drawerHeaderView; set => Put(ref drawerHeaderView, value); }
        public View DrawerContentView { get => drawerContentView; set => Put(ref drawerContentView, value); }
        public View DrawerFooterView { get => drawerFooterView; set => Put(ref drawerFooterView, value); }

        public bool IsOpen { get => isOpen; set { isOpen = value; ShowDrawer(); } }

        public void ToggleDrawer()
        {
            IsOpen = !IsOpen;
        }

        void Put(ref View slot, View view)
        {
            if (slot != null)
                Children.Remove(slot);
            slot = view;
            if (view != null)
                Children.Add(view);
            ShowDrawer();
        }

        void ShowDrawer()
        {
            foreach (var view in new[] { drawerHeaderView, drawerContentView, drawerFooterView })
                if (view != null)
                    view.IsVisible = isOpen;
        }
    }
}
