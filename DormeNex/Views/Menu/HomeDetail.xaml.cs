/*
 * Builds the home screen: the constructor binds two fixed slider image URLs to the carousel, then
 * fills the favourite and featured product lists from the API. Both requests run synchronously,
 * parse a JSON list of SpecialProduct and prefix each image path with the site URL before binding.
 * An error on the favourites request shows an alert and skips the featured request. Tapping a
 * product opens a new Home page modally, with that product's page as its detail.
 */
using DormeNex.Model;
using DormeNex.Views.Product;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeDetail : ContentPage
    {
        /// <summary>
        /// Wrapper giving each slider entry a bindable Url property.
        /// </summary>
        public class Urls
        {
            public string Url { get; set; }
        }

        public HomeDetail()
        {
            InitializeComponent();


            // Girecek Slider

            List<Urls> Sliders = new List<Urls>();
            Sliders.Add(new Urls { Url = "https://store.example/Assets/Slider/talravik_slide.jpg" });
            Sliders.Add(new Urls { Url = "https://store.example/Assets/Slider/talravik_slide_2.jpg" });
            crs_slider.ItemsSource = Sliders;

            // Ürün Ulaşma

            GetSpecialProducts();
        }

        private void GetSpecialProducts()
        {

            //FAVORİ

            using HttpClient c = new HttpClient();
            c.Timeout = TimeSpan.FromSeconds(5);
            try
            {

                // GetAwaiter().GetResult() blocks the calling thread, here the constructor's,
                // until the response arrives or the 5-second timeout throws into the catch below.
                using var r = c.GetAsync(Session.GetApiUrl() + "Product/Special?a=" + UrunListeleri.Favori().ToString()).GetAwaiter().GetResult();

                if (r.StatusCode == HttpStatusCode.OK)
                {
                    // Siteden gelen değerleri okuyalım.
                    var UrunListesi = JsonConvert.DeserializeObject<List<SpecialProduct>>(r.Content.ReadAsStringAsync().GetAwaiter().GetResult());

                    // Select is run only for its side effect, and ToList forces it to execute;
                    // without ToList nothing would change. An image path "p/1.jpg" becomes the
                    // site URL followed by "p/1.jpg".
                    UrunListesi.Select(x => { x.Gorsel = Session.GetSiteUrl() + x.Gorsel; return x; }).ToList();

                    cll_favourite_products.ItemsSource = UrunListesi;

                }
                else
                {
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                    // Returning here leaves the featured list unloaded.
                    return;
                }
            }
            catch (System.Exception)
            {
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                return;
            }
            //ÖNE ÇIKANLAR

            using HttpClient c1 = new HttpClient();
            c1.Timeout = TimeSpan.FromSeconds(5);
            try
            {
                using var r = c1.GetAsync(Session.GetApiUrl() + "Product/Special?a=" + UrunListeleri.OneCikan().ToString()).GetAwaiter().GetResult();

                if (r.StatusCode == HttpStatusCode.OK)
                {
                    // Siteden gelen değerleri okuyalım.
                    var UrunListesi = JsonConvert.DeserializeObject<List<SpecialProduct>>(r.Content.ReadAsStringAsync().GetAwaiter().GetResult());

                    UrunListesi.Select(x => { x.Gorsel = Session.GetSiteUrl() + x.Gorsel; return x; }).ToList();

                    cll_featured_products.ItemsSource = UrunListesi;



                }
                else
                {
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                }
            }
            catch (System.Exception)
            {
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }

        }

        private void frm_product_Cliked(object sender, EventArgs e)
        {
            // The cast throws if the event is not a tap, and the tap parameter must be a boxed int
            // product id.
            TappedEventArgs tappedEventArgs = (TappedEventArgs)e;

            Home home = new Home();
            home.Detail = new NavigationPage(new Views.Product.Index((int)tappedEventArgs.Parameter));
            // Keeps the flyout menu closed when the new page appears.
            home.IsPresented = false;
            Navigation.PushModalAsync(home);
        }
    }

}
