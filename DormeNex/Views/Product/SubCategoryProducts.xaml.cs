/*
 * Shows the products of one subcategory. The two-argument constructor checks connectivity, shows
 * the name and then fetches the product JSON from the API, blocking until it arrives. Each
 * product's image path is prefixed with the site URL, and the list is bound to the collection
 * view. Tapping a product opens a Home page modally, with that product's Index page as its detail.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using DormeNex.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubCategoryProducts : ContentPage
    {
        public SubCategoryProducts()
        {
            InitializeComponent();
        }
        public SubCategoryProducts(int id,string adi)
        {
            InitializeComponent();
            // If the network check fails, an alert is shown and no request is made, so the list
            // stays empty.
            if (!Tools.Network())
            {
                DisplayAlert("Uyarı", "Lütfen internet bağlantınızı kontrol ediniz.", "OK");
                return;
            }
            lbl_categoryName.Text=adi;
            GetProducts(id);
        }
        void GetProducts(int id)
        {

            using HttpClient client = new HttpClient();
            // There is a five-second limit, and a timeout throws into the catch, which shows the
            // same alert as a non-OK status.
            client.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                string url = Session.GetApiUrl()+"Product/SubCategory?a=" + id ;
                using HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    string content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    SubCategoryProduct Product = Newtonsoft.Json.JsonConvert.DeserializeObject<SubCategoryProduct>(content);
                    // ToList is what makes the lambda run, and its result is discarded, so binding
                    // Product.Products relies on the assignment changing the items themselves.
                    Product.Products.Select(x =>
                    {
                        x.Gorsel = Session.GetSiteUrl() + x.Gorsel;
                        return x;
                    }).ToList();
                    cll_products.ItemsSource = Product.Products;
                }
                else
                {
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                }

            }
            catch (Exception)
            {
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }


        }

        private void frm_product_Cliked(object sender, EventArgs e)
        {
            // The tap gesture's parameter must be an Int32 product id, or the cast to Int32
            // throws.
            var args = (TappedEventArgs)e;

            Views.Menu.Home home = new Views.Menu.Home();
            home.Detail = new NavigationPage(new Views.Product.Index((Int32)args.Parameter));
            home.IsPresented = false;
            Navigation.PushModalAsync(home);
        }
    }
}
