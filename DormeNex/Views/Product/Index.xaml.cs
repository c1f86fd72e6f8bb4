/*
 * Shows one product's details, fetched by id from the API, and lets the user open a similar
 * product. The constructor checks connectivity, then calls GetProduct, which blocks on the HTTP
 * request and JSON read before filling carousel, list, labels and feature layouts. Tapping a
 * similar product builds a new Home page that wraps a fresh Index for that id and pushes it
 * modally.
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
    public partial class Index : ContentPage
    {
        /// <summary>
        /// The similar-products template is set before any data loads, so it is in place when
        /// GetProduct assigns the items.
        /// </summary>
        public Index(int id)
        {
            InitializeComponent();
            cll_similar_products.ItemTemplate = new DataTemplate(LoadProductTemplate);
            // Without a connection the page stays empty: an alert is shown and no request is made.
            if (!Model.Tools.Network())
            {
                DisplayAlert("Uyarı", "Lütfen internet bağlantınızı kontrol ediniz.", "OK");
                return;
            }

            GetProduct(id);
        }
        /// <summary>
        /// Runs synchronously on the calling thread; any failure, including the five-second
        /// timeout, ends in the same alert as a non-OK status.
        /// </summary>
        void GetProduct(int id)
        {
            using HttpClient hc = new HttpClient();
            hc.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                using HttpResponseMessage hrm = hc.GetAsync(Session.GetApiUrl() + "Product/Product?a=" + id).GetAwaiter().GetResult();
                if (hrm.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = hrm.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    Index.Product obj = JsonConvert.DeserializeObject<Index.Product>(response);

                    // Select is lazy, so ToList is what actually runs the lambdas; they rewrite
                    // each image and similar-product path in place, turning a relative "img/a.jpg"
                    // into the site URL plus "img/a.jpg".
                    obj.images.Select(x => { x.Path = Session.GetSiteUrl() + x.Path; return x; }).ToList();
                    obj.similar.Select(x => { x.Gorsel = Session.GetSiteUrl() + x.Gorsel; return x; }).ToList();

                    crs_product_images.ItemsSource = obj.images;
                    cll_similar_products.ItemsSource = obj.similar;

                    lbl_product_code.Text = obj._product.UrunKodu;
                    lbl_product_brand.Text = obj._product.Marka;
                    lbl_product_category.Text = obj._product.Kategori;

                    // A category level gets its text and becomes visible only when its id is
                    // non-zero.
                    if (obj._product.AnaKategoriId != 0)
                    {
                        lbl_product_main_category.Text = obj._product.AnaKategori;
                        _lbl_product_main_category.IsVisible = true;
                    }
                    if (obj._product.AltKategoriId != 0)
                    {
                        lbl_product_sub_category.Text = obj._product.AltKategori;
                        _lbl_product_sub_category.IsVisible = true;
                    }
                    if (obj._product.KategoriDortId != 0)
                    {
                        lbl_product_main_four_category.Text = obj._product.KategoriDort;
                        _lbl_product_main_four_category.IsVisible = true;
                    }
                    // The row appears if any one measure is positive; e.g. En 40, Boy 60,
                    // Yukseklik 80, Agirlik 0 gives "40 x 60 x 80 x 0".
                    if (obj._product.En > 0 || obj._product.Boy > 0 || obj._product.Yukseklik > 0 || obj._product.Agirlik > 0)
                    {
                        lbl_product_dimension.Text = obj._product.En + " x " + obj._product.Boy + " x " + obj._product.Yukseklik + " x " + obj._product.Agirlik;
                        _lbl_product_dimension.IsVisible = true;
                    }
                    if (obj._product.DaraEn > 0 || obj._product.DaraBoy > 0 || obj._product.DaraYukseklik > 0 || obj._product.DaraAgirlik > 0)
                    {
                        lbl_product_package.Text = obj._product.DaraEn + " x " + obj._product.DaraBoy + " x " + obj._product.DaraYukseklik + " x " + obj._product.DaraAgirlik;
                        _lbl_product_package.IsVisible = true;
                    }
                    // Each feature list and its heading are made visible only when the list has at
                    // least one entry.
                    if (obj.features.Count() > 0)
                    {
                        BindableLayout.SetItemsSource(stc_product_features, obj.features);
                        stc_product_features.IsVisible = true;
                        lbl_product_features.IsVisible = true;
                    }
                    if (obj.extrafeatures.Count() > 0)
                    {
                        BindableLayout.SetItemsSource(stc_product_addional_features, obj.extrafeatures);
                        stc_product_addional_features.IsVisible = true;
                        lbl_product_addional_features.IsVisible = true;
                    }
                }
                else
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }
            catch (Exception)
            {
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                return;
            }

        }

        /// <summary>
        /// Handles a tap on a similar-product item; the tap parameter must be a boxed int product
        /// id, or the casts throw.
        /// </summary>
        private void frm_product_Cliked(object sender, EventArgs e)
        {
            var tappedEventArgs = (TappedEventArgs)e;
            var item = (int)tappedEventArgs.Parameter;
            Menu.Home home = new Menu.Home();
            // Each tap creates a new Home and product page and stacks it on top of the current
            // modal stack.
            home.Detail = new NavigationPage(new DormeNex.Views.Product.Index(item));
            // Setting IsPresented to false opens Home showing the product detail page rather than
            // its side pane.
            home.IsPresented = false;
            Navigation.PushModalAsync(home);
        }
    }
}
