/*
 * Lists the categories tied to one subcategory id and opens a product list when a row is tapped.
 * The id-taking constructor fills the two lists from Model.Session only when Model.Tools.Network()
 * returns true; otherwise it shows an alert and leaves both lists empty. Tapping a row pushes a
 * modal Menu.Home whose detail is the matching products page, then clears the selection.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Category
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FourCategories : ContentPage
    {
        public FourCategories()
        {
            InitializeComponent();
        }

        public FourCategories(int id)
        {
            InitializeComponent();
            if (!Model.Tools.Network())
            {
                DisplayAlert("Uyarı", "Lütfen internet bağlantınızı kontrol ediniz.", "OK");
                return;
            }
            // The top list keeps subcategories whose Id equals id; the lower list keeps
            // four-categories whose AltKategoriId equals it.
            lst_subcategories.ItemsSource = Model.Session.SubCategories().Where(x => x.Id == id).ToList();
            lst_fourcategories.ItemsSource = Model.Session.FourCategories().Where(x => x.AltKategoriId == id).ToList();
        }

        private void lst_subcategories_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The as-cast yields null for any value that is not a SubCategory, which skips
            // navigation.
            Model.SubCategory model = e.SelectedItem as Model.SubCategory;
            if (model != null)
            {
                var home = new Menu.Home();
                home.Detail = new NavigationPage(new Product.SubCategoryProducts(model.Id, model.Adi));
                home.IsPresented = false;
                Navigation.PushModalAsync(home);
            }
            // Changing the selection lets the same row be tapped again.
            lst_subcategories.SelectedItem = -1;
        }

        private void lst_fourcategories_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Model.FourCategory model = e.SelectedItem as Model.FourCategory;
            if (model != null)
            {
                var home = new Menu.Home();
                home.Detail = new NavigationPage(new Product.FourCategoryProducts(model.Id, model.Adi));
                home.IsPresented = false;
                Navigation.PushModalAsync(home);
            }
            lst_fourcategories.SelectedItem = -1;
        }
    }
}
