/*
 * Validates a corporate warranty form, builds a WarrantyCorporate from its inputs and sends it to
 * the API as a URL-escaped JSON query parameter on a GET request. The click handler clears every
 * error flag, then checks the fields in a fixed order and stops at the first one that is missing,
 * flagging only that control. The selected purchase type and usage area decide which dependent
 * field is required. The DefaultReturn that comes back decides whether the form is refreshed or a
 * warning is shown.
 */
using DormeNex.Model;
using DevExpress.XamarinForms.Editors;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Warranty
{
    
    public partial class WarrantySave : ContentPage
    {

        private async void btn_k_kaydet_Clicked(object sender, EventArgs e)
        {
            // All flags are reset before validation starts, so a highlight from an earlier attempt
            // does not remain. Because each check returns at its first failure, at most one
            // control ends up flagged per click.
            txt_k_unvan.HasError=false;
            txt_k_email.HasError = false;
            txt_k_vergidairesi.HasError = false;
            txt_k_vergino.HasError = false;
            txt_k_telefon.HasError = false;
            txt_k_seri_no.HasError = false;
            cmb_k_alim_tipi.HasError = false;
            txt_k_magaza_adi.HasError = false;
            cmb_k_platformlar.HasError = false;
            cmb_k_ulkeler.HasError = false;
            cmb_k_iller.HasError = false;
            cmb_k_ilceler.HasError = false;
            txt_k_adres.HasError = false;
            cmb_k_kullanim_alani.HasError = false;
            txt_k_plaka.HasError = false;



            WarrantyCorporate wrModel = new WarrantyCorporate();

            string unvan =txt_k_unvan.Text;
            if (string.IsNullOrEmpty(unvan))
            {
                txt_k_unvan.HasError = true;
                return;
            }
            string email = txt_k_email.Text;
            if (string.IsNullOrEmpty(email))
            {
                txt_k_email.HasError = true;
                return;
            }
            string vergi_dairesi = txt_k_vergidairesi.Text;
            if (string.IsNullOrEmpty(vergi_dairesi))
            {
                txt_k_vergidairesi.HasError = true;
                return;
            }
            string vergi_no = txt_k_vergino.Text;
            if (string.IsNullOrEmpty(vergi_no))
            {
                txt_k_vergino.HasError = true;
                return;
            }
            string telefon = txt_k_telefon.Text;
            if (string.IsNullOrEmpty(telefon))
            {
                txt_k_telefon.HasError = true;
                return;
            }
           
            string seri_no = txt_k_seri_no.Text;
            if (string.IsNullOrEmpty(seri_no))
            {
                txt_k_seri_no.HasError = true;
                return;
            }

            // Both start empty and are filled by the purchase-type branch below. Whichever value
            // results is sent as AlimYeri.
            string alim_tipi="";
            string magaza_adi="";
            

            if (cmb_k_alim_tipi.SelectedValue == null)
            {
                cmb_k_alim_tipi.HasError = true;
                return;
            }
            Static st = cmb_k_alim_tipi.SelectedItem as Static;
            alim_tipi = st.Adi;
            // A purchase type with Id 0 takes the store name from the Adi of the selected platform
            // item. Any other Id requires the free-text store field instead, and the platform
            // combo is then ignored.
            if (st.Id == 0)
            {
                if (cmb_k_platformlar.SelectedValue == null)
                {
                    cmb_k_platformlar.HasError = true;
                    return;
                }
                magaza_adi = (cmb_k_platformlar.SelectedItem as Static).Adi;
            }
            else
            {
                magaza_adi = txt_k_magaza_adi.Text;
                if (string.IsNullOrEmpty(magaza_adi))
                {
                    txt_k_magaza_adi.HasError = true;
                    return;
                }
            }

            // Each id is taken from its combo's SelectedValue through Convert.ToInt32, so the
            // combos must bind numeric values. The zero defaults are never sent, because a missing
            // selection returns before the model is built.
            int ulke_id = 0;
            int il_id = 0;
            int ilce_id = 0;
            if (cmb_k_ulkeler.SelectedValue == null)
            {
                cmb_k_ulkeler.HasError = true;
                return;
            }
            else
            {
                ulke_id = Convert.ToInt32(cmb_k_ulkeler.SelectedValue);
            }

            if (cmb_k_iller.SelectedValue == null)
            {
                cmb_k_iller.HasError = true;
                return;
            }
            else
            {
                il_id = Convert.ToInt32(cmb_k_iller.SelectedValue);
            }

            if(cmb_k_ilceler.SelectedValue == null)
            {
                cmb_k_ilceler.HasError = true;
                return;
            }
            else
            {
                ilce_id = Convert.ToInt32(cmb_k_ilceler.SelectedValue);
            }

            string adres = txt_k_adres.Text;
            if (string.IsNullOrEmpty(adres))
            {
                txt_k_adres.HasError = true;
                return;
            }
            // The plate stays an empty string when the selected usage area has Id 2. Every other
            // usage area makes the plate field mandatory.
            string kullanim_alani = "";
            string plaka = "";
            if (cmb_k_kullanim_alani.SelectedValue == null)
            {
                cmb_k_kullanim_alani.HasError = true;
                return;
            }
            else
            {
                Static ky = cmb_k_kullanim_alani.SelectedItem as Static;
                kullanim_alani = ky.Adi;
                if (ky.Id != 2)
                {
                    plaka = txt_k_plaka.Text;
                    if (string.IsNullOrEmpty(plaka))
                    {
                        txt_k_plaka.HasError = true;
                        return;
                    }
                }
            }



            // The model is filled only after every check has passed, so a partially validated form
            // is never sent.
            wrModel.Unvan = unvan;
            wrModel.Email = email;
            wrModel.VergiDairesi = vergi_dairesi;
            wrModel.VergiNo = vergi_no;
            wrModel.Telefon = telefon;
            wrModel.SeriNo = seri_no;
            wrModel.AlimTipi = alim_tipi;
            wrModel.AlimYeri = magaza_adi;
            wrModel.Adres = adres;
            wrModel.UlkeId = ulke_id;
            wrModel.ilid = il_id;
            wrModel.IlceId = ilce_id;
            wrModel.KullanimAlani = kullanim_alani;
            wrModel.Plaka = plaka;

            // A new client is created for each click and disposed when the handler ends. Its
            // five-second timeout, like any network failure, surfaces as an exception handled by
            // the catch below.
            using var httpClient = new HttpClient();
            httpClient.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                // The whole model is serialized to JSON, escaped with Uri.EscapeDataString and
                // passed as the single query parameter a.
                using var response = await httpClient.GetAsync(Session.GetApiUrl() + "Warranty/SaveCorporate?a=" + Uri.EscapeDataString(Newtonsoft.Json.JsonConvert.SerializeObject(wrModel)));
                // Only a 200 response is parsed. Any other status shows the same message as a
                // thrown exception.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    DefaultReturn rt = JsonConvert.DeserializeObject<DefaultReturn>(await response.Content.ReadAsStringAsync());
                    // On success the form is refreshed before the confirmation appears. On failure
                    // the server's Message is appended to the warning text. The DisplayAlert calls
                    // are not awaited, so the handler finishes without waiting for the alert to be
                    // dismissed.
                    if (rt.Result)
                    {
                        Refresh();
                        DisplayAlert("Bilgi", "Garanti Kaydı Başarılı.", "OK");
                    }
                    else
                    {
                        DisplayAlert("Uyarı", "Bir Hata Oluştu." + rt.Message, "OK");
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

        
    }
}
