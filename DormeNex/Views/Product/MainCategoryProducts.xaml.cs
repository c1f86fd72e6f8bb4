/*
 * Shows the products of one main category on a Xamarin.Forms page. The (id, name) constructor
 * checks connectivity, then sets the title label and loads products. Loading waits synchronously
 * for the API's JSON, turns each image path into a full site URL and binds the list to the
 * collection view. Tapping a product opens a modal menu page whose detail shows that product.
 */
using DormeNex.Model;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainCategoryProducts : ContentPage
    {
        public MainCategoryProducts()
        {
            InitializeComponent();
        }

        public MainCategoryProducts(int id, string adi)
        {
            InitializeComponent();
            // When offline, only the alert appears: the label stays unset and no list loads.
            if (!Tools.Network())
            {
                DisplayAlert("Uyarı", "Lütfen internet bağlantınızı kontrol ediniz.", "OK");
            }
            else
            {
                lbl_categoryName.Text = adi;
                GetProducts(id);
            }
        }

        private void GetProducts(int id)
        {
            using HttpClient client = new HttpClient();
            // Five seconds; a timeout throws and is handled by the catch below.
            client.Timeout = new TimeSpan(0, 0, 5);

            try
            {
                using HttpResponseMessage response = client.GetAsync(Session.GetApiUrl() + "Product/MainCategory?a=" + id).Result;
                // Only 200 OK is parsed; any other status shows the alert.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream dataStream = response.Content.ReadAsStreamAsync().Result;

                    using StreamReader reader = new StreamReader(dataStream, Encoding.UTF8);
                    string content = reader.ReadToEnd();
                    MainCategoryProduct rootValues = JsonConvert.DeserializeObject<MainCategoryProduct>(content);
                    // ToList forces the lazy Select to run, so each Gorsel gets the site URL
                    // prefix, e.g. "img/a.jpg" becomes the site URL followed by "img/a.jpg".
                    rootValues.Products.Select(x => { x.Gorsel = Session.GetSiteUrl() + x.Gorsel; return x; }).ToList();
                    cll_products.ItemsSource = rootValues.Products;
                }
                else
                {
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                }
            }
            catch (Exception)
            {
                // Network, timeout and JSON errors all end here with the same alert.
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }
        }

        private void frm_product_Cliked(object sender, EventArgs e)
        {
            // The tap parameter must be a boxed int product id, or the cast below throws.
            var args = (TappedEventArgs)e;
            var page = new Menu.Home();
            page.Detail = new NavigationPage(new Index((int)args.Parameter));
            // Closes the flyout so the product detail is visible.
            page.IsPresented = false;

            Navigation.PushModalAsync(page);
        }
    }
}
