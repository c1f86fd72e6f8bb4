/*
 * Shows one main category and its subcategories for a given id, and opens the matching product or
 * deeper-category page when a row is tapped. Both lists are filled from Session data in the
 * constructor. Each tap builds a fresh Home page, sets its Detail and pushes it modally.
 */
using DormeNex.Model;
using DormeNex.Views.Menu;
using DormeNex.Views.Product;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Category
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubCategories : ContentPage
    {
        public SubCategories()
        {
            InitializeComponent();
        }
        public SubCategories(int id)
        {
            InitializeComponent();

            // When offline, the alert is shown and both lists stay without items.
            if (!Tools.Network())
            {
                DisplayAlert("Uyarı", "Lütfen internet bağlantınızı kontrol ediniz.", "OK");
                return;
            }

            // Filtering by Id leaves a list of at most one category per matching entry.
            lst_maincategories.ItemsSource = Session.MainCategories().Where(x => x.Id == id).ToList();
            lst_subcategories.ItemsSource = Session.SubCategories().Where(x => x.AnaKategoriId == id).ToList();
        }
        private void lst_maincategories_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var mainCategory = e.SelectedItem as MainCategory;

            if (mainCategory != null)
            {
                // A new Home is built per tap, with its menu closed, and shown modally over this
                // page.
                Home home = new Home();
                home.Detail = new NavigationPage(new MainCategoryProducts(mainCategory.Id, mainCategory.Adi));
                home.IsPresented = false;

                Navigation.PushModalAsync(home);
            }

            // Assigning this fires the handler again, but the value is not a MainCategory, so the
            // null check skips navigation.
            lst_maincategories.SelectedItem = -1;
        }

        private void lst_subcategories_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var subCategory = e.SelectedItem as SubCategory;

            if (subCategory != null)
            {
                Home home = new Home();

                // Subcategories that have fourth-level children open that list; the others go
                // straight to their products.
                if (Session.FourCategories().Where(x => x.AltKategoriId == subCategory.Id).Count() > 0) {
                    home.Detail = new NavigationPage(new FourCategories(subCategory.Id));
                }
                else
                {
                    home.Detail = new NavigationPage(new SubCategoryProducts(subCategory.Id, subCategory.Adi));
                }
                home.IsPresented = false;
                Navigation.PushModalAsync(home);
            }

            lst_subcategories.SelectedItem = -1;
        }
    }
}
