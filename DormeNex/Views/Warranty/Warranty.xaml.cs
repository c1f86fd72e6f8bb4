/*
 * A warranty registration form that fills its pickers when built and loads country, city and
 * district data from the API into the shared regions field. The city and district pickers are
 * filtered from that field as the user picks a country, then a city. A barcode scan can fill the
 * serial number. Saving checks the fields in a fixed order and stops at the first gap. It then
 * serialises an MWarranty into the query string of a GET request, and clears the form when the
 * server reports success.
 */
using DormeNex.Model;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace DormeNex.Views.Warranty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Warranty : ContentPage
    {
        /// <summary>
        /// Holds the last downloaded region data; the country, city and district handlers read it,
        /// so it stays at this empty default until the request in Regions succeeds.
        /// </summary>
        Model.Regions regions = new Model.Regions();
        public Warranty()
        {
            InitializeComponent();
            cmb_alim_tipi.ItemsSource = Session.AlimTipleri();
            cmb_platformlar.ItemsSource = Session.Platformlar();
            cmb_kullanim_alani.ItemsSource = Session.KullanimAlanlari();
            // Regions is async void, so the constructor returns before the download ends and the
            // country picker stays empty until the response arrives.
            Regions();
        }
        private async void Regions()
        {
            using HttpClient httpClient = new HttpClient();
            // A five second limit (0 h, 0 min, 5 s); a timeout surfaces as an exception and
            // reaches the catch below.
            httpClient.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                using HttpResponseMessage httpResponse = await httpClient.GetAsync(Session.GetApiUrl() + "Tools/Regions");
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    regions = JsonConvert.DeserializeObject<DormeNex.Model.Regions>(await httpResponse.Content.ReadAsStringAsync());
                    // Only countries are bound here; cities and districts are bound later by the
                    // selection handlers, filtered from the same regions object.
                    cmb_ulkeler.ItemsSource = regions.Countries;
                }
                else
                {
                    await DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }
        }
        /// <summary>
        /// Returns the form to its starting state after a successful save. It hides the store name,
        /// platform and plate fields again and unbinds cities and districts, so a country must be
        /// chosen before they refill.
        /// </summary>
        private void Refresh()
        {
            txt_seri_no.Text = "";
            cmb_alim_tipi.SelectedIndex = -1;
            txt_magaza_adi.Text = "";
            txt_magaza_adi.IsVisible = false;
            cmb_platformlar.SelectedIndex = -1;
            cmb_platformlar.IsVisible = false;
            cmb_ulkeler.SelectedIndex = -1;
            cmb_iller.SelectedIndex = -1;
            cmb_iller.ItemsSource = null;
            cmb_ilceler.SelectedIndex = -1;
            cmb_ilceler.ItemsSource = null;
            txt_adres.Text = "";
            cmb_kullanim_alani.SelectedIndex = -1;
            txt_plaka.Text = "";
            txt_plaka.IsVisible = false;
        }
        private void btn_scanner_Clicked(object sender, EventArgs e)
        {
            ZXingScannerPage scanPage = new ZXingScannerPage(null, null);
            scanPage.DefaultOverlayBottomText = "Lütfen kırmızı çizgiyi taramak istediğiniz barkodun üzerine yerleştirin.";
            scanPage.ToggleTorch();
            scanPage.IsScanning = true;
            // The result handler is attached after the push; it only has to be in place before the
            // first barcode is read.
            Navigation.PushAsync(scanPage);
            scanPage.OnScanResult += (result) =>
            {
                // Scan results can arrive off the UI thread, so control and navigation changes are
                // marshalled to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Scanning stops before anything else so a barcode still in view does not
                    // raise more results while the page is being popped.
                    scanPage.IsScanning = false;
                    Vibration.Vibrate(TimeSpan.FromSeconds(1));
                    txt_seri_no.Text = result.Text;
                    Navigation.PopAsync();
                });
            };
        }
        private void cmb_alim_tipi_SelectionChanged(object sender, EventArgs e)
        {
            // Convert.ToInt32 turns a null SelectedValue into 0, so a cleared selection also takes
            // this branch and shows the platform picker.
            if (Convert.ToInt32(cmb_alim_tipi.SelectedValue) == 0)
            {
                cmb_platformlar.IsVisible = true;
                txt_magaza_adi.IsVisible = false;
            }
            else
            {
                txt_magaza_adi.IsVisible = true;
                cmb_platformlar.IsVisible = false;
            }
        }
        private void cmb_kullanim_alani_SelectionChanged(object sender, EventArgs e)
        {
            // The same rule as the save check on Id 2: any usage other than 2 needs a plate, so
            // the field is shown for every other value.
            if (Convert.ToInt32(cmb_kullanim_alani.SelectedValue) != 2)
            {
                txt_plaka.IsVisible = true;
            }
            else
            {
                txt_plaka.IsVisible = false;
            }
        }
        private void cmb_ulkeler_SelectionChanged(object sender, EventArgs e)
        {
            // Districts from the previously chosen city no longer apply, so they are unbound
            // before the new country's cities are bound.
            cmb_ilceler.ItemsSource = null;
            int Id = Convert.ToInt32(cmb_ulkeler.SelectedValue);
            // For example, choosing the country with Id 1 binds only the cities whose UlkeId is 1;
            // ToList gives the picker a fixed list.
            cmb_iller.ItemsSource = regions.Cities.Where(x => x.UlkeId == Id).ToList();
        }
        private void cmb_iller_SelectionChanged(object sender, EventArgs e)
        {
            int Id = Convert.ToInt32(cmb_iller.SelectedValue);
            // Keeps only the districts whose IL_Id matches the chosen city's Id.
            cmb_ilceler.ItemsSource = regions.Districts.Where(x => x.IL_Id == Id).ToList();
        }
        private async void btn_kaydet_Clicked(object sender, EventArgs e)
        {
            // Every error flag is cleared first, so only the field that fails on this attempt is
            // marked.
            txt_seri_no.HasError = false;
            cmb_alim_tipi.HasError = false;
            txt_magaza_adi.HasError = false;
            cmb_platformlar.HasError = false;
            cmb_ulkeler.HasError = false;
            cmb_iller.HasError = false;
            cmb_ilceler.HasError = false;
            txt_adres.HasError = false;
            cmb_kullanim_alani.HasError = false;
            txt_plaka.HasError = false;

            MWarranty warrantyModel = new MWarranty();
            string seriNo = txt_seri_no.Text;
            // Each check returns on failure, so checks run in form order and only the first
            // missing field is flagged per tap.
            if (string.IsNullOrEmpty(seriNo))
            {
                txt_seri_no.HasError = true;
                return;
            }

            string alimTipi = "";
            string alimYeri = "";
            if (cmb_alim_tipi.SelectedValue == null)
            {
                cmb_alim_tipi.HasError = true;
                return;
            }
            Model.Static secilenAlimTipi = cmb_alim_tipi.SelectedItem as Model.Static;
            // The display name, not the Id, is what gets sent as AlimTipi.
            alimTipi = secilenAlimTipi.Adi;
            // Id 0 takes the place from the platform picker; any other type takes it from the
            // free-text store name, mirroring the visibility rule in
            // cmb_alim_tipi_SelectionChanged.
            if (secilenAlimTipi.Id == 0)
            {
                if (cmb_platformlar.SelectedValue == null)
                {
                    cmb_platformlar.HasError = true;
                    return;
                }
                alimYeri = (cmb_platformlar.SelectedItem as Model.Static).Adi;
            }
            else
            {
                alimYeri = txt_magaza_adi.Text;
                if (string.IsNullOrEmpty(alimYeri))
                {
                    txt_magaza_adi.HasError = true;
                    return;
                }
            }

            int ulke = 0;
            int il = 0;
            int ilce = 0;
            if (cmb_ulkeler.SelectedValue == null)
            {
                cmb_ulkeler.HasError = true;
                return;
            }
            ulke = Convert.ToInt32(cmb_ulkeler.SelectedValue);
            if (cmb_iller.SelectedValue == null)
            {
                cmb_iller.HasError = true;
                return;
            }
            il = Convert.ToInt32(cmb_iller.SelectedValue);
            if (cmb_ilceler.SelectedValue == null)
            {
                cmb_ilceler.HasError = true;
                return;
            }
            ilce = Convert.ToInt32(cmb_ilceler.SelectedValue);
            string adres = txt_adres.Text;
            if (string.IsNullOrEmpty(adres))
            {
                txt_adres.HasError = true;
                return;
            }
            string kullanimAlani = "";
            string plaka = "";
            if (cmb_kullanim_alani.SelectedValue == null)
            {
                cmb_kullanim_alani.HasError = true;
                return;
            }
            Model.Static secilenKullanimAlani = cmb_kullanim_alani.SelectedItem as Model.Static;
            kullanimAlani = secilenKullanimAlani.Adi;
            // For usage Id 2 the plate is neither asked for nor read, so Plaka is sent as an empty
            // string.
            if (secilenKullanimAlani.Id != 2)
            {
                plaka = txt_plaka.Text;
                if (string.IsNullOrEmpty(plaka))
                {
                    txt_plaka.HasError = true;
                    return;
                }
            }
            warrantyModel.UserId = Session.GetUser().Id;
            warrantyModel.SeriNo = seriNo;
            warrantyModel.AlimTipi = alimTipi;
            warrantyModel.AlimYeri = alimYeri;
            warrantyModel.Adres = adres;
            warrantyModel.UlkeId = ulke;
            warrantyModel.ilid = il;
            warrantyModel.IlceId = ilce;
            warrantyModel.KullanimAlani = kullanimAlani;
            warrantyModel.Plaka = plaka;
            using HttpClient httpClient = new HttpClient();
            httpClient.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                // The whole model goes as JSON in the query parameter a; EscapeDataString encodes
                // characters such as spaces, quotes and braces so the URL stays valid.
                using var httpResponse = await httpClient.GetAsync(Session.GetApiUrl() + "Warranty/Save?a=" + Uri.EscapeDataString(JsonConvert.SerializeObject(warrantyModel)));
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    DefaultReturn response = JsonConvert.DeserializeObject<DefaultReturn>(await httpResponse.Content.ReadAsStringAsync());
                    // A 200 status alone is not success; the body's Result flag decides, and on
                    // failure the server's Message is appended to the alert.
                    if (response.Result == true)
                    {
                        // The form is cleared only on a confirmed save, so a failed attempt keeps
                        // the user's input for a retry.
                        Refresh();
                        DisplayAlert("Bilgi", "Garanti Kaydı Başarılı.", "OK");
                    }
                    else
                    {
                        DisplayAlert("Uyarı", "Bir Hata Oluştu." + response.Message, "OK");
                    }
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
        /// <summary>
        /// The request payload. Newtonsoft writes each property under its own name, so changing a
        /// name, including the lowercase ilid, changes the JSON key the server receives.
        /// </summary>
        public class MWarranty
        {
            public int UserId { get; set; }
            public string SeriNo { get; set; }
            public string AlimTipi { get; set; }
            public string AlimYeri { get; set; }
            public string Adres { get; set; }
            public int IlceId { get; set; }
            public int ilid { get; set; }
            public int UlkeId { get; set; }
            public string KullanimAlani { get; set; }
            public string Plaka { get; set; }
        }
    }
}
