/*
 * Shows one category and its main categories, both filtered by the given id from Session data, but
 * only when Tools.Network() returns true. Picking an entry pushes a new Home page modally with a
 * detail page chosen from the selection: a category opens its products, while a main category
 * opens its subcategories if it has any, or else its products.
 */
using DormeNex.Model;
using DormeNex.Views.Menu;
using DormeNex.Views.Product;
using Realms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Category
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainCategories : ContentPage
    {
        public MainCategories()
        {
            InitializeComponent();
        }

        public MainCategories(int id)
        {
            InitializeComponent();
            // The lists are filled only when Tools.Network() is true; otherwise both stay empty
            // and only the alert is shown.
            if (Tools.Network())
            {
                lst_categories.ItemsSource = Session.Categories().Where(x => x.Id == id).ToList();
                lst_maincategories.ItemsSource = Session.MainCategories().Where(x => x.KategoriId == id).ToList();
            }
            else
            {
                DisplayAlert("Uyarı", "Lütfen internet bağlantınızı kontrol ediniz.","OK");
            }

           

        }

        private void lst_categories_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Model.Category category = e.SelectedItem as Model.Category;
            // Setting SelectedItem to -1 below raises this handler again, and -1 cast with as
            // Category gives null, so this check skips that second call.
            if (category != null)
            {
                Home home = new Home();
                home.Detail = new NavigationPage(new CategoryProducts(category.Id,category.KategoriAdi));
                // IsPresented set to false keeps the Home flyout menu closed, so the detail page
                // shows first.
                home.IsPresented = false;
                Navigation.PushModalAsync(home);
            }
            lst_categories.SelectedItem = -1;
        }

        private void lst_maincategories_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            MainCategory mainCategory = e.SelectedItem as MainCategory;
            // The same -1 reset at the end makes mainCategory null on the repeat call, so nothing
            // is pushed twice.
            if (mainCategory != null)
            {
                Home home = new Home();
                // For example, a main category with one or more matching subcategories opens
                // SubCategories; one with zero opens MainCategoryProducts.
                if (Session.SubCategories().Where(x=>x.AnaKategoriId == mainCategory.Id).Count() > 0)
                {
                    home.Detail = new NavigationPage(new Category.SubCategories(mainCategory.Id));
                }
                else
                {
                    home.Detail = new NavigationPage(new MainCategoryProducts(mainCategory.Id, mainCategory.Adi));
                }

                home.IsPresented = false;
                Navigation.PushModalAsync(home);
            }
            lst_maincategories.SelectedItem = -1;
        }
    }
}
