/*
 * Fills and saves the warranty form by touch in its three shapes: individual and corporate without
 * membership, and a shorter one for a signed-in member. The tests check the order in which fields
 * are flagged, the fields that appear with a choice, the clearing after a save and the API's
 * refusals. Each save test ends with HoldApi, which takes the API away and checks which alerts had
 * been shown while the failing request was held.
 */
using DevExpress.XamarinForms.Editors;
using DormeNex.Model;
using Xunit;

namespace DormeNex.Tests
{
    public class WarrantyTests
    {
        // The product's part of each warranty form; k is "k_" on the corporate form.
        static void FillProduct(AppRun app, string k, string serial)
        {
            // Purchase type 1 brings the store-name field and usage area 2 needs no plate. After
            // these picks the product part is complete enough to save on either form.
            app.Do($"type txt_{k}seri_no {serial}", $"pick cmb_{k}alim_tipi 1", $"type txt_{k}magaza_adi Merkez Bayi", $"pick cmb_{k}ulkeler 0",
                $"pick cmb_{k}iller 1", $"pick cmb_{k}ilceler 0", $"type txt_{k}adres Atatürk Cad. 1", $"pick cmb_{k}kullanim_alani 2");
        }

        [Fact]
        public void Without_membership_an_individual_is_checked_in_order_saved_cleared_and_refused_the_same_serial()
        {
            using var app = new AppRun();
            // The form is checked top down: with name and surname given, the email is the first
            // field flagged.
            app.Do("tap btn_garanti_kayit", "tap Üye Olmadan Devam Et", "type txt_adi Ali", "type txt_soyadi Veli", "tap btn_kaydet");
            Assert.True(app.Find<TextEdit>("txt_email").HasError);
            app.Do("type txt_email ali@ornek.com", "type txt_telefon 5551112233", "type txt_seri_no SN-1", "tap btn_kaydet");
            Assert.False(app.Find<TextEdit>("txt_email").HasError);
            // Next comes the purchase type. Its first choice shows the platform picker instead of
            // the store name.
            Assert.True(app.Find<ComboBoxEdit>("cmb_alim_tipi").HasError);
            app.Do("pick cmb_alim_tipi 0");
            Assert.Contains("Platform Seçiniz: - (Trendyol / Hepsiburada / N11 / Amazon)  #cmb_platformlar", app.Screen);
            Assert.DoesNotContain("#txt_magaza_adi", app.Screen);
            app.Do("tap btn_kaydet");
            Assert.True(app.Find<ComboBoxEdit>("cmb_platformlar").HasError);
            // Country 1 fills the province list with Berlin and Münih, and province 0 fills the
            // districts. Each picker's choices therefore follow the one above.
            app.Do("pick cmb_platformlar 1", "pick cmb_ulkeler 1");
            Assert.Contains("İl Seçiniz*: - (Berlin / Münih)  #cmb_iller", app.Screen);
            app.Do("pick cmb_iller 0");
            Assert.Contains("İlçe Seçiniz*: - (Mitte / Spandau)  #cmb_ilceler", app.Screen);
            app.Do("pick cmb_ilceler 1", "type txt_adres Hauptstraße 1", "pick cmb_kullanim_alani 0", "tap btn_kaydet");
            // Usage area 0 adds the plate field, which is then the last field flagged.
            Assert.True(app.Find<TextEdit>("txt_plaka").HasError);
            app.Do("type txt_plaka 34 ABC 123", "tap btn_kaydet");
            // A successful save clears the form: the serial is empty, no country is chosen (index
            // -1), and the platform and plate fields are gone again.
            Assert.Equal(new[] { "Garanti Kaydı Başarılı." }, app.Alerts);
            Assert.Equal("", app.Find<TextEdit>("txt_seri_no").Text);
            Assert.Equal(-1, app.Find<ComboBoxEdit>("cmb_ulkeler").SelectedIndex);
            Assert.DoesNotContain("#cmb_platformlar", app.Screen);
            Assert.DoesNotContain("#txt_plaka", app.Screen);
            app.Do("type txt_adi Ali", "type txt_soyadi Veli", "type txt_email ali@ornek.com", "type txt_telefon 5551112233");
            // Reusing serial SN-1, now with purchase type 1 and so a store name, gets the API's
            // duplicate-serial alert.
            FillProduct(app, "", "SN-1");
            Assert.Contains("Mağaza Adı*: Merkez Bayi  #txt_magaza_adi", app.Screen);
            app.Do("tap btn_kaydet");
            Assert.Equal("Bir Hata Oluştu. Bu seri numarası zaten kayıtlı.", app.Alerts[1]);
            // HoldApi stops the API and takes the next request without answering. The count it
            // returns is the number of alerts shown when its work queued on the main thread ran,
            // or -1 if that work never ran.
            var alertsWhileSaving = app.HoldApi();
            app.Do("tap btn_kaydet");
            // 2 means the queued work ran before the failure alert, Api Doğrulanamadı!, was shown
            // as the third.
            Assert.Equal(2, alertsWhileSaving());
            Assert.Equal("Api Doğrulanamadı!", app.Alerts[2]);
        }

        [Fact]
        public void Without_membership_a_company_is_saved_through_the_corporate_form()
        {
            using var app = new AppRun();
            // Ticking Kurumsal switches to the corporate form, whose first checked field is the
            // title.
            app.Do("tap btn_garanti_kayit", "tap Üye Olmadan Devam Et", "check chk_kurumsal", "tap btn_k_kaydet");
            Assert.True(app.Find<TextEdit>("txt_k_unvan").HasError);
            var company = new[] { "type txt_k_unvan Dorse A.Ş.", "type txt_k_email info@dorse.com", "type txt_k_vergidairesi Kadıköy", "type txt_k_vergino 1234567890",
                "type txt_k_telefon 2161112233" };
            app.Do(company);
            FillProduct(app, "k_", "SN-2");
            // With usage area 2, no plate field appears on the corporate form either.
            Assert.DoesNotContain("#txt_k_plaka", app.Screen);
            app.Do("tap btn_k_kaydet");
            Assert.Equal(new[] { "Garanti Kaydı Başarılı." }, app.Alerts);
            // After the save, the form goes back to the individual shape: its serial field is
            // empty and Bireysel is ticked.
            Assert.Equal("", app.Find<TextEdit>("txt_seri_no").Text);
            Assert.Contains("[x] Bireysel", app.Screen);
            app.Do("check chk_kurumsal");
            app.Do(company);
            FillProduct(app, "k_", "SN-5");
            var alertsWhileSaving = app.HoldApi();
            app.Do("tap btn_k_kaydet");
            // Only the earlier success alert had been shown when the held request's queued work
            // ran.
            Assert.Equal(1, alertsWhileSaving());
            Assert.Equal("Api Doğrulanamadı!", app.Alerts[1]);
        }

        [Fact]
        public void Signed_in_the_warranty_is_saved_for_the_member_and_refused_for_an_unknown_one()
        {
            using var app = new AppRun();
            // Signed in, an empty save flags the serial number first, since the form asks for no
            // personal fields.
            app.Do("tap btn_garanti_kayit", "type txt_username uye@ornek.com", "type txt_password 123456", "tap GİRİŞ YAP", "tap btn_kaydet");
            Assert.True(app.Find<TextEdit>("txt_seri_no").HasError);
            FillProduct(app, "", "SN-3");
            app.Do("tap btn_kaydet");
            Assert.Equal(new[] { "Garanti Kaydı Başarılı." }, app.Alerts);
            // The address, a multiline editor, is cleared after the save too.
            Assert.Equal("", app.Find<MultilineEdit>("txt_adres").Text);
            // Swapping in a user id the API does not know makes the next save fail with the
            // user-not-found alert.
            Session.SetUser(new User { Id = 99 });
            FillProduct(app, "", "SN-4");
            app.Do("tap btn_kaydet");
            Assert.Equal("Bir Hata Oluştu. Kullanıcı bulunamadı.", app.Alerts[1]);
            var alertsWhileSaving = app.HoldApi();
            app.Do("tap btn_kaydet");
            Assert.Equal(2, alertsWhileSaving());
            Assert.Equal("Api Doğrulanamadı!", app.Alerts[2]);
        }

        [Fact]
        public void The_scanner_fills_the_serial_number_of_each_form_and_closes()
        {
            using var app = new AppRun();
            // The scan button opens the camera page with its instruction text.
            app.Do("tap btn_garanti_kayit", "tap Üye Olmadan Devam Et", "tap btn_scanner");
            Assert.Contains("(camera) Lütfen kırmızı çizgiyi", app.Screen);
            // scan hands the page a read code. ZXingScannerPage raises it only while IsScanning is
            // set, so the filled field also shows the page was scanning.
            app.Do("scan SN-10");
            Assert.Equal("SN-10", app.Find<TextEdit>("txt_seri_no").Text);
            // The corporate form has its own scan button and fills its own serial field.
            app.Do("check chk_kurumsal", "tap btn_k_scanner", "scan SN-11");
            Assert.Equal("SN-11", app.Find<TextEdit>("txt_k_seri_no").Text);
            // After signing in, the member form's scanner returns to Warranty once it has read a
            // code.
            app.Do("tap btn_garanti_kayit", "type txt_username uye@ornek.com", "type txt_password 123456", "tap GİRİŞ YAP", "tap btn_scanner", "scan SN-12");
            Assert.Contains("== Warranty", app.Screen);
            Assert.Equal("SN-12", app.Find<TextEdit>("txt_seri_no").Text);
        }
    }
}
