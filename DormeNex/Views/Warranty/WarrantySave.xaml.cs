/*
 * Runs a warranty registration page with two parallel forms, an individual one (the controls
 * without the k_ prefix) and a corporate one (the k_ controls), of which two checkboxes keep
 * exactly one visible. The constructor fills each form's pickers from Session lists and starts a
 * background fetch of region data. Picking a country narrows the city list, and picking a city
 * narrows the district list. Barcode scanning can fill a serial number. The save button reads only
 * the individual form's controls, validates them in a fixed order, sends them as JSON to the API,
 * and resets both forms on success.
 */
using DormeNex.Model;
using DevExpress.XamarinForms.Editors;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace DormeNex.Views.Warranty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarrantySave : ContentPage
    {
        /// <summary>
        /// Starts as an empty instance so the country and city handlers have an object to filter
        /// before the fetch finishes. Regions() replaces it wholesale only on a successful reply,
        /// so the cascade handlers filter whatever it holds at that moment.
        /// </summary>
        private Regions regions = new Regions();
        /// <summary>
        /// Each form's pickers get their own result from each Session call. Regions() is async void
        /// and not awaited, so the page is built and returned before the country pickers have any
        /// items.
        /// </summary>
        public WarrantySave()
        {
            InitializeComponent();
            cmb_alim_tipi.ItemsSource = Session.AlimTipleri();
            cmb_platformlar.ItemsSource = Session.Platformlar();
            cmb_kullanim_alani.ItemsSource = Session.KullanimAlanlari();

            cmb_k_alim_tipi.ItemsSource = Session.AlimTipleri();
            cmb_k_platformlar.ItemsSource = Session.Platformlar();
            cmb_k_kullanim_alani.ItemsSource = Session.KullanimAlanlari();
            Regions();
        }

        /// <summary>
        /// Fetches the region data from the API's Tools/Regions endpoint and binds its Countries to
        /// both country pickers. Any non-200 status, timeout or other exception shows the same
        /// alert and leaves the regions field as it was.
        /// </summary>
        private async void Regions()
        {

            using HttpClient _httpClient = new HttpClient();
            // new TimeSpan(0, 0, 5) is 5 seconds. A slower reply makes GetAsync throw, which lands
            // in the catch below.
            _httpClient.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                using HttpResponseMessage _get_client_response = await _httpClient.GetAsync(Session.GetApiUrl()  + "Tools/Regions");
                if (_get_client_response.StatusCode == HttpStatusCode.OK)
                {
                    string data = await _get_client_response.Content.ReadAsStringAsync();
                    regions = JsonConvert.DeserializeObject<Regions>(data);
                    cmb_ulkeler.ItemsSource = regions.Countries;
                    cmb_k_ulkeler.ItemsSource = regions.Countries;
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
        /// Puts both forms back in their starting state: the individual form is shown, every text
        /// is emptied, every selection is cleared, and the conditional store, platform and plate
        /// fields are hidden. The country pickers keep their items.
        /// </summary>
        private void Refresh()
        {
            // Setting IsChecked raises the CheckedChanged handlers below, which also swap the
            // container visibility. The explicit IsVisible lines repeat that result.
            chk_bireysel.IsChecked = true;
            chk_kurumsal.IsChecked = false;
            ctn_kurumsal.IsVisible = false;
            ctn_bireysel.IsVisible = true;

            txt_adi.Text = "";
            txt_soyadi.Text = "";
            txt_email.Text = "";
            txt_telefon.Text = "";
            txt_seri_no.Text = "";
            cmb_alim_tipi.SelectedIndex = -1;
            txt_magaza_adi.Text = "";
            txt_magaza_adi.IsVisible = false;
            cmb_platformlar.SelectedIndex = -1;
            cmb_platformlar.IsVisible = false;
            cmb_ulkeler.SelectedIndex = -1;
            cmb_iller.SelectedIndex = -1;
            // City and district items are emptied, not just deselected, because they are rebuilt
            // only from a new country or city selection.
            cmb_iller.ItemsSource = null;
            cmb_ilceler.SelectedIndex = -1;
            cmb_ilceler.ItemsSource = null;
            txt_adres.Text = "";
            cmb_kullanim_alani.SelectedIndex = -1;
            txt_plaka.Text = "";
            txt_plaka.IsVisible = false;



            txt_k_unvan.Text = "";
            txt_k_email.Text = "";
            txt_k_vergidairesi.Text = "";
            txt_k_vergino.Text = "";
            txt_k_telefon.Text = "";
            txt_k_seri_no.Text = "";
            cmb_k_alim_tipi.SelectedIndex = -1;
            txt_k_magaza_adi.Text = "";
            txt_k_magaza_adi.IsVisible = false;
            cmb_k_platformlar.SelectedIndex = -1;
            cmb_k_platformlar.IsVisible = false;
            cmb_k_ulkeler.SelectedIndex = -1;
            cmb_k_iller.SelectedIndex = -1;
            cmb_k_iller.ItemsSource = null;
            cmb_k_ilceler.SelectedIndex = -1;
            cmb_k_ilceler.ItemsSource = null;
            txt_k_adres.Text = "";
            cmb_k_kullanim_alani.SelectedIndex = -1;
            txt_k_plaka.Text = "";
            txt_k_plaka.IsVisible = false;

        }
        /// <summary>
        /// Makes the two checkboxes behave like a radio pair. Checking this one unchecks the other
        /// and shows its container. When it is unchecked because the other box was checked, the
        /// empty branch leaves things alone. If the user unchecks it while the other is also off,
        /// it is checked again, which re-enters this handler through the first branch.
        /// </summary>
        private void chk_bireysel_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_bireysel.IsChecked==true)
            {
                ctn_kurumsal.IsVisible = false;
                ctn_bireysel.IsVisible = true;
                chk_kurumsal.IsChecked = false;
            }else if (chk_kurumsal.IsChecked==true)
            {

            }
            else
            {
                chk_bireysel.IsChecked = true;
            }
        }

        /// <summary>
        /// Mirror of the handler above for the corporate checkbox and container.
        /// </summary>
        private void chk_kurumsal_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_kurumsal.IsChecked == true)
            {
                ctn_bireysel.IsVisible = false;
                ctn_kurumsal.IsVisible = true;
                chk_bireysel.IsChecked = false;
            }
            else if (chk_bireysel.IsChecked == true)
            {

            }
            else
            {
                chk_kurumsal.IsChecked = true;
            }
        }

        /// <summary>
        /// Opens a ZXing scanner page with the torch toggled. The result handler is attached after
        /// the push, which is not awaited.
        /// </summary>
        private void btn_scanner_Clicked(object sender, EventArgs e)
        {
            var scanPage = new ZXingScannerPage();
            scanPage.DefaultOverlayBottomText = "Lütfen kırmızı çizgiyi taramak istediğiniz barkodun üzerine yerleştirin.";
            scanPage.ToggleTorch();
            scanPage.IsScanning = true;
            this.Navigation.PushAsync(scanPage);

            // The scan callback is marshalled to the main thread before touching controls.
            // Scanning is switched off first so that further results do not repeat the write and
            // pop. The page then vibrates for one second, writes the scanned text into the
            // serial-number field and returns to this page.
            scanPage.OnScanResult += (result) =>
                Device.BeginInvokeOnMainThread(() =>
                {
                    scanPage.IsScanning = false;
                    Vibration.Vibrate(TimeSpan.FromSeconds(1));
                    txt_seri_no.Text = result.Text;
                    this.Navigation.PopAsync();
                });
        }

        /// <summary>
        /// A SelectedValue of 0 shows the platform picker, and any other value shows the store-name
        /// field. A null SelectedValue converts to 0, so it takes the platform branch.
        /// btn_kaydet_Clicked makes the same split on the selected item's Id.
        /// </summary>
        private void cmb_alim_tipi_SelectionChanged(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Only usage-area value 2 hides the plate field. Every other value shows it, including
        /// null, which converts to 0.
        /// </summary>
        private void cmb_kullanim_alani_SelectionChanged(object sender, EventArgs e)
        {
            if (Convert.ToInt32(cmb_kullanim_alani.SelectedValue) != 2)
            {
                txt_plaka.IsVisible = true;
            }
            else
            {
                txt_plaka.IsVisible = false;
            }
        }


        /// <summary>
        /// The district list is emptied because its items belong to the previous country's city.
        /// The city list is then rebuilt from regions.Cities; for example, a country Id of 1 keeps
        /// only the cities whose UlkeId is 1.
        /// </summary>
        private void cmb_ulkeler_SelectionChanged(object sender, EventArgs e)
        {
            cmb_ilceler.ItemsSource = null;
            int Id = Convert.ToInt32(cmb_ulkeler.SelectedValue);
            cmb_iller.ItemsSource = regions.Cities.Where(x => x.UlkeId == Id).ToList();
        }
        /// <summary>
        /// Rebuilds the district list from regions.Districts, keeping entries whose IL_Id equals
        /// the selected city's value.
        /// </summary>
        private void cmb_iller_SelectionChanged(object sender, EventArgs e)
        {
            int Id = Convert.ToInt32(cmb_iller.SelectedValue);
            cmb_ilceler.ItemsSource = regions.Districts.Where(x => x.IL_Id == Id).ToList();
        }

        /// <summary>
        /// Validates the individual form field by field. It stops at the first missing value, flags
        /// only that control and sends nothing. When every check passes, it posts the data and
        /// reports the outcome in an alert.
        /// </summary>
        private async void btn_kaydet_Clicked(object sender, EventArgs e)
        {
            // All error flags are cleared first, so after a failed attempt only the control that
            // stopped validation is marked.
            txt_adi.HasError = false;
            txt_soyadi.HasError = false;
            txt_email.HasError = false;
            txt_telefon.HasError = false;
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
            WarrantyClient warrantyClient = new WarrantyClient();
            string Adi, Soyadi, Email, Telefon,SeriNo;
            Adi =txt_adi.Text;
            if (string.IsNullOrEmpty(Adi))
            {
                txt_adi.HasError = true;
                return;
            }
            Soyadi = txt_soyadi.Text;
            if (string.IsNullOrEmpty(Soyadi))
            {
                txt_soyadi.HasError = true;
                return;
            }
            Email =txt_email.Text;
            if (string.IsNullOrEmpty(Email))
            {
                txt_email.HasError = true;
                return;
            }
            Telefon = txt_telefon.Text;
            if (string.IsNullOrEmpty(Telefon))
            {
                txt_telefon.HasError = true;
                return;
            }
            SeriNo = txt_seri_no.Text;
            if (string.IsNullOrEmpty(SeriNo))
            {
                txt_seri_no.HasError = true;
                return;
            }
            string AlimTipi = "" ,AlimYeri ="";
            if (cmb_alim_tipi.SelectedValue == null)
            {
                cmb_alim_tipi.HasError = true;
                return;
            }
            // The name stored in AlimTipi comes from the selected item's Adi, while the branch
            // below uses its Id.
            Static SecilenAlimTipi = cmb_alim_tipi.SelectedItem as Static;
            AlimTipi = SecilenAlimTipi.Adi;
            // Id 0 requires a platform choice, and any other Id requires a typed store name.
            // Either way AlimYeri holds the value from the field that matches the purchase type,
            // so an old value in the hidden field is ignored.
            if (SecilenAlimTipi.Id == 0)
            {
                if (cmb_platformlar.SelectedValue == null)
                {
                    cmb_platformlar.HasError = true;
                    return;
                }
                AlimYeri = (cmb_platformlar.SelectedItem as Static).Adi;
            }
            else
            {
                AlimYeri = txt_magaza_adi.Text;
                if (string.IsNullOrEmpty(AlimYeri))
                {
                    txt_magaza_adi.HasError = true;
                    return;
                }
            }
            // The three ids come from Convert.ToInt32 on the selected values, which are checked
            // for null first so a missing choice is flagged rather than silently becoming 0.
            int UlkeId =0 ,IlceId=0, ilid = 0;
            if (cmb_ulkeler.SelectedValue==null)
            {
                cmb_ulkeler.HasError = true;
                return;
            }
            UlkeId = Convert.ToInt32(cmb_ulkeler.SelectedValue);
            if (cmb_iller.SelectedValue == null)
            {
                cmb_iller.HasError = true;
                return;
            }
            ilid = Convert.ToInt32(cmb_iller.SelectedValue);

            if (cmb_ilceler.SelectedValue==null)
            {
                cmb_ilceler.HasError = true;
                return;
            }
            IlceId = Convert.ToInt32(cmb_ilceler.SelectedValue);
            
             string Adres =txt_adres.Text;
            if (string.IsNullOrEmpty(Adres))
            {
                txt_adres.HasError = true;
                return;
            }
            string KullanimAlani = "" ,Plaka="";
            if (cmb_kullanim_alani.SelectedValue == null)
            {
                cmb_kullanim_alani.HasError = true;
                return;
            }
            Static SecilenKullanimAlani = cmb_kullanim_alani.SelectedItem as Static;
             KullanimAlani = SecilenKullanimAlani.Adi;
            // Mirrors the plate visibility rule: for usage-area Id 2 no plate is required, and
            // Plaka is sent as an empty string.
            if (SecilenKullanimAlani.Id != 2)
            {
                Plaka = txt_plaka.Text;
                if (string.IsNullOrEmpty(Plaka))
                {
                    txt_plaka.HasError = true;
                    return;
                }
            }

            warrantyClient.Adi = Adi;
            warrantyClient.Soyadi = Soyadi;
            warrantyClient.Email = Email;
            warrantyClient.Telefon = Telefon;
            warrantyClient.SeriNo = SeriNo;
            warrantyClient.AlimTipi = AlimTipi;
            warrantyClient.AlimYeri = AlimYeri;
            warrantyClient.Adres = Adres;
            warrantyClient.UlkeId = UlkeId;
            warrantyClient.ilid = ilid;
            warrantyClient.IlceId = IlceId;
            warrantyClient.KullanimAlani = KullanimAlani;
            warrantyClient.Plaka = Plaka;

            using HttpClient _httpClient = new HttpClient();
            _httpClient.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                using HttpResponseMessage _get_client_response = await _httpClient.GetAsync(Session.GetApiUrl() +  "Warranty/SaveClient?a=" + Uri.EscapeDataString(JsonConvert.SerializeObject(warrantyClient)));
                if (_get_client_response.StatusCode == HttpStatusCode.OK)
                {
                    string data = await _get_client_response.Content.ReadAsStringAsync();
                    DefaultReturn Veriler = JsonConvert.DeserializeObject<DefaultReturn>(data);
                    // On Result true, both forms are reset before the success alert. On false, the
                    // server's Message is appended to the error text. The alerts here are not
                    // awaited.
                    if (Veriler.Result)
                    {
                      this. Refresh();
                        DisplayAlert("Bilgi", "Garanti Kaydı Başarılı.", "OK");
                    }
                    else
                    {
                        DisplayAlert("Uyarı", "Bir Hata Oluştu." + Veriler.Message, "OK");
                    }
                }
                else
                {
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                }
            }
            catch (Exception)
            {
                // Timeouts, network errors and deserialization failures all fall here and show the
                // same alert as a non-200 reply, leaving the form contents in place.
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }
        }

        /// <summary>
        /// Same scanner flow as btn_scanner_Clicked, but the result goes into the corporate
        /// serial-number field.
        /// </summary>
        private void btn_k_scanner_Clicked(object sender, EventArgs e)
        {
            var scanPage = new ZXingScannerPage();
            scanPage.DefaultOverlayBottomText = "Lütfen kırmızı çizgiyi taramak istediğiniz barkodun üzerine yerleştirin.";
            scanPage.ToggleTorch();
            scanPage.IsScanning = true;
            this.Navigation.PushAsync(scanPage);
            scanPage.OnScanResult += (result) =>
           Device.BeginInvokeOnMainThread(() =>
           {
               scanPage.IsScanning = false;
               Vibration.Vibrate(TimeSpan.FromSeconds(1));
               txt_k_seri_no.Text = result.Text;
               this.Navigation.PopAsync();
           });
        }

        /// <summary>
        /// Corporate counterpart of cmb_alim_tipi_SelectionChanged, with the same 0 rule and null
        /// handling.
        /// </summary>
        private void cmb_k_alim_tipi_SelectionChanged(object sender, EventArgs e)
        {
            if (Convert.ToInt32(cmb_k_alim_tipi.SelectedValue) == 0)
            {
                cmb_k_platformlar.IsVisible = true;
                txt_k_magaza_adi.IsVisible = false;
            }
            else
            {
                txt_k_magaza_adi.IsVisible = true;
                cmb_k_platformlar.IsVisible = false;
            }
        }

        /// <summary>
        /// Corporate counterpart of the plate rule: only value 2 hides txt_k_plaka.
        /// </summary>
        private void cmb_k_kullanim_alani_SelectionChanged(object sender, EventArgs e)
        {
            if (Convert.ToInt32(cmb_k_kullanim_alani.SelectedValue) != 2)
            {
                txt_k_plaka.IsVisible = true;
            }
            else
            {
                txt_k_plaka.IsVisible = false;
            }
        }

        /// <summary>
        /// Corporate cascade: the district list is emptied and the city list is rebuilt from
        /// regions.Cities for the chosen country.
        /// </summary>
        private void cmb_k_ulkeler_SelectionChanged(object sender, EventArgs e)
        {
            cmb_k_ilceler.ItemsSource = null;
            int Id = Convert.ToInt32(cmb_k_ulkeler.SelectedValue);
            cmb_k_iller.ItemsSource = regions.Cities.Where(x => x.UlkeId == Id).ToList();
        }
        /// <summary>
        /// Corporate cascade: the district list is rebuilt from regions.Districts for the chosen
        /// city.
        /// </summary>
        private void cmb_k_iller_SelectionChanged(object sender, EventArgs e)
        {
            int Id = Convert.ToInt32(cmb_k_iller.SelectedValue);
            cmb_k_ilceler.ItemsSource = regions.Districts.Where(x => x.IL_Id == Id).ToList();
        }
    }
}
