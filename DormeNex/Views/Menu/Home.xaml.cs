/*
 * Shows a flyout menu and changes the page on screen when an entry is picked. The entry with Id 4
 * opens a new modal Home showing Warranty if a session user exists, or Login if not. Any other
 * entry's TargetType is created by reflection and becomes the detail page.
 */
using DormeNex.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : FlyoutPage
    {
        public Home()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, since the XAML-created list exists only from
            // then on.
            FlyoutPage.ListView.ItemSelected += ListView_ItemSelected;
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as HomeFlyoutMenuItem;
            // Clearing the selection raises this event again with null, so it returns here.
            if (item == null)
                return;
            if (item.Id == 4)
            {
                if (Session.GetUser() != null)
                {
                    var page = new Home();
                    page.Detail = new NavigationPage(new Warranty.Warranty());
                    page.IsPresented = false;
                    Navigation.PushModalAsync(page);
                }
                else
                {
                    Navigation.PushModalAsync(new Login());
                }
                this.IsPresented = false;
                // Reset so the same entry can be tapped again later.
                FlyoutPage.ListView.SelectedItem = null;
                return;
            }
            // TargetType needs a parameterless constructor and must derive from Page, or this line
            // throws.
            var newDetailPage = (Page)Activator.CreateInstance(item.TargetType);
            newDetailPage.Title = item.Title;
            Detail = new NavigationPage(newDetailPage);
            IsPresented = false;
            FlyoutPage.ListView.SelectedItem = null;
        }
    }
}
