/*
 * Shows the products of one category, fetched by id from the API. The two-argument constructor
 * checks connectivity, sets the title and then loads the list synchronously; each item's Gorsel
 * gets the site URL prepended before binding. Tapping an item opens a new Menu.Home modally, with
 * an Index page for the tapped parameter as its detail.
 */
using DormeNex.Model;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FourCategoryProducts : ContentPage
    {
        public FourCategoryProducts()
        {
            InitializeComponent();
        }
        public FourCategoryProducts(int id, string adi)
        {
            InitializeComponent();
            // With no connection, the title stays unset and the list stays empty; the alert is not
            // awaited.
            if (!Model.Tools.Network())
            {
                DisplayAlert("Uyarı", "Lütfen internet bağlantınızı kontrol ediniz.", "OK");
                return;
            }
            lbl_categoryName.Text = adi;
            GetProducts(id);
        }
        void GetProducts(int id)
        {
            using HttpClient hc = new HttpClient();
            hc.Timeout = TimeSpan.FromSeconds(5);
            try
            {
                using HttpResponseMessage hrm = hc.GetAsync(Session.GetApiUrl()+ "Product/FourCategory?a="+id).GetAwaiter().GetResult();
                if(hrm.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    FourCategoryProduct json = JsonConvert.DeserializeObject<FourCategoryProduct>(hrm.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                    // Select only runs when ToList enumerates it, and it mutates each item in
                    // place.
                    json.Products.Select(x =>
                   {
                       x.Gorsel = Session.GetSiteUrl() + x.Gorsel;
                       return x;
                   }).ToList();
                    cll_products.ItemsSource = json.Products;
                    return;
                }
                else
                {
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                }
            }
            catch(Exception ex)
            {
                // Timeouts, network failures and deserialization errors all end with this same
                // alert.
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }
        }

        private void frm_product_Cliked(object sender, EventArgs e)
        {
            var tgr = e as TappedEventArgs;
            Menu.Home homeMenu = new Menu.Home();
            // The tap gesture's Parameter must be a boxed int, or this cast throws.
            homeMenu.Detail = new NavigationPage(new Index((int)tgr.Parameter));
            homeMenu.IsPresented = false;
            Navigation.PushModalAsync(homeMenu);
        }
    }
}
