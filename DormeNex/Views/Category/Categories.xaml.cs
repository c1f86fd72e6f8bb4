/*
 * Lists the session's categories and, when one is tapped, opens a modal Home page whose detail
 * pane shows either that category's main categories or its products directly.
 */
using System;
using System.Linq;
using DormeNex.Model;
using DormeNex.Views.Menu;
using DormeNex.Views.Product;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Category
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Categories : ContentPage
    {
        public Categories()
        {
            InitializeComponent();

            // When offline, the alert is shown without being awaited and the list is left without
            // items.
            if (!Tools.Network())
            {
                DisplayAlert("Uyarı", "Lütfen internet bağlantınızı kontrol ediniz.", "OK");
                return;
            }

            lst_categories.ItemsSource = Session.Categories();
        }
        
        void lst_categories_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The reset at the end raises this handler again with a non-category value, which this
            // check skips.
            if (e.SelectedItem is Model.Category item)
            {
                var page = new Home();

                // Any main category whose KategoriId matches the tapped category's Id selects the
                // sub-category page.
                if (Session.MainCategories().Where(x => x.KategoriId == item.Id).Count() > 0)
                {
                    page.Detail = new NavigationPage(new MainCategories(item.Id));
                }
                else
                {
                    page.Detail = new NavigationPage(new CategoryProducts(item.Id, item.KategoriAdi));
                }

                // Keeps the menu pane closed so the chosen detail page is visible.
                page.IsPresented = false;
                Navigation.PushModalAsync(page);
            }

            lst_categories.SelectedItem = -1;
        }
    }
}
