/*
 * Shows one category's products: when built with a category id and name, it checks the network,
 * shows the name, fetches the category's products from the API, prefixes each image path with the
 * site URL and binds the list to the collection view. Tapping a product opens a new Home page,
 * modally, with that product's Index page as its detail.
 */
using DormeNex.Model;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryProducts : ContentPage
    {
        public CategoryProducts()
        {
            InitializeComponent();
        }
        public CategoryProducts(int id,string adi)
        {
            InitializeComponent();
            // Without a network the alert shows and the label and list stay empty.
            if (!Tools.Network())
            {
                DisplayAlert("Uyarı", "Lütfen internet bağlantınızı kontrol ediniz.", "OK");
                return;
            }
            lbl_categoryName.Text = adi;
            GetProducts(id);
        }
        private void GetProducts(int id)
        {
            using var client = new System.Net.Http.HttpClient();
            client.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                using System.Net.Http.HttpResponseMessage response = client.GetAsync(Session.GetApiUrl() + "Product/Category?a=" + id.ToString()).GetAwaiter().GetResult();
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    var jsonResult = Newtonsoft.Json.JsonConvert.DeserializeObject<CategoryProduct>(result);
                    // ToList forces the lambda to run; without it no path would be changed. For
                    // example, "img/a.jpg" becomes the site URL followed by "img/a.jpg".
                    jsonResult.Products.Select(x => { x.Gorsel = Session.GetSiteUrl() + x.Gorsel; return x; }).ToList();
                    cll_products.ItemsSource = jsonResult.Products;
                }
                else
                {
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                }
            }
            catch (Exception)
            {
                // A timeout past the 5 seconds, bad JSON or a null product list all end here with
                // the same alert.
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }
        }
        private void frm_product_Cliked(object sender, EventArgs e)
        {
            var gest = e as TappedEventArgs;
            Menu.Home homeMaster = new Menu.Home();
            // The tap's Parameter must be a boxed int product id, or this cast throws.
            homeMaster.Detail = new NavigationPage(new Index((int)gest.Parameter));
            homeMaster.IsPresented = false;
            Navigation.PushModalAsync(homeMaster);
        }
    }
}
