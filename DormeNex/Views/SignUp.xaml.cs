/*
 * Sign-up page with two forms: it checks the required fields of one customer form in order, turns
 * the filled model into JSON and sends it as the escaped query parameter "a" of a GET to a save
 * endpoint under Session.GetApiUrl(). Two check boxes work as a pair that picks which form
 * container is visible. When a save returns Result true, the same email and password go to Login,
 * which fetches a User, stores it with Session.SetUser and opens Home modally with a Warranty
 * detail page. Each HTTP call uses a new HttpClient with a 5-second timeout and blocks on .Result,
 * and a non-OK status or an exception shows the same alert.
 */
using System;
using DormeNex.Model;
using DormeNex.Views.Menu;
using Newtonsoft.Json;
using DormeNex.Views.Warranty;
using System.Net;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignUp
	{
        /// <summary>
        /// Payload for Login/CustomerClientSave; Newtonsoft writes the property names as JSON keys
        /// by default, so renaming a property changes what the server receives.
        /// </summary>
        public class CustomerClient
        {
            public string Adi { get; set; }
            public string Soyadi { get; set; }
            public string Email { get; set; }
            public string TcNo { get; set; }
            public string Tel { get; set; }
            public string Tel2 { get; set; }
            public string Password { get; set; }
        }

        /// <summary>
        /// Payload for Login/CustomerCorporateSave, built the same way as CustomerClient but with
        /// Unvan, VergiDairesi and VergiNo in place of the personal fields.
        /// </summary>
        public class CustomerCorporate
        {
            public string Unvan { get; set; }
            public string Email { get; set; }
            public string VergiDairesi { get; set; }
            public string VergiNo { get; set; }
            public string Tel { get; set; }
            public string Tel2 { get; set; }
            public string Password { get; set; }
        }

        public SignUp ()
		{
			// Loads the XAML, which creates the check boxes, containers and text fields that the
			// handlers below use, so no handler can run before this call.
			InitializeComponent ();
		}

        /// <summary>
        /// Keeps exactly one of the two boxes checked and shows the matching container; the user
        /// cannot clear both, because clearing this box while chk_kurumsal is clear sets it checked
        /// again.
        /// </summary>
        private void chk_bireysel_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_bireysel.IsChecked.Value)
            {
                ctn_kurumsal.IsVisible = false;
                ctn_bireysel.IsVisible = true;
                // This raises chk_kurumsal's handler, which reaches its else branch, finds
                // chk_bireysel checked and does nothing, so the two handlers do not loop.
                chk_kurumsal.IsChecked = false;
            }
            else
            {
                // Example: the user clears chk_bireysel while chk_kurumsal is false, so this sets
                // it back to true, the handler runs again and takes the first branch.
                if (!chk_kurumsal.IsChecked.Value)
                {
                    chk_bireysel.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Mirror of chk_bireysel_CheckedChanged with the roles of the two boxes and containers
        /// swapped.
        /// </summary>
        private void chk_kurumsal_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_kurumsal.IsChecked.Value)
            {
                ctn_bireysel.IsVisible = false;
                ctn_kurumsal.IsVisible = true;
                chk_bireysel.IsChecked = false;
            }
            else
            {
                if (!chk_bireysel.IsChecked.Value)
                {
                    chk_kurumsal.IsChecked = true;
                }
            }
        }
      
        /// <summary>
        /// Clears every error flag first so marks from an earlier click do not linger, then checks
        /// the fields top to bottom and stops at the first empty one. Example: Soyadi and Email
        /// both empty flags only txt_soyadi.
        /// </summary>
        private void btn_kaydet_Clicked(object sender, EventArgs e)
        {
            txt_adi.HasError = false;
            txt_soyadi.HasError = false;
            txt_email.HasError = false;
            txt_tc_kimlik_no.HasError = false;
            txt_telefon.HasError = false;
            txt_sifre.HasError = false;
            txt_sifre_tekrar.HasError = false;
            CustomerClient model = new CustomerClient();
            string Adi = txt_adi.Text;
            if (string.IsNullOrEmpty(Adi))
            {
                this.txt_adi.HasError = true;
                return;
            }
            string Soyadi = txt_soyadi.Text;
            if (string.IsNullOrEmpty(Soyadi))
            {
                this.txt_soyadi.HasError = true;
                return;
            }
            string Email = txt_email.Text;
            if (string.IsNullOrEmpty(Email))
            {
                this.txt_email.HasError = true;
                return;
            }
            string TcNo = txt_tc_kimlik_no.Text;
            if (string.IsNullOrEmpty(TcNo))
            {
                this.txt_tc_kimlik_no.HasError = true;
                return;
            }
            string Tel = txt_telefon.Text;
            if (string.IsNullOrEmpty(Tel))
            {
                this.txt_telefon.HasError = true;
                return;
            }
            string Password = txt_sifre.Text;
            if (string.IsNullOrEmpty(Password))
            {
                // ErrorText is set here because the mismatch branch below writes a different
                // message into the same field, and that text would otherwise stay on a field that
                // is now empty.
                this.txt_sifre.ErrorText = "Bu Alan Boş Olamaz";
                this.txt_sifre.HasError = true;
                return ;
            }
            string PasswordAgain = txt_sifre_tekrar.Text;
            if (string.IsNullOrEmpty(PasswordAgain))
            {
                this.txt_sifre_tekrar.ErrorText = "Bu Alan Boş Olamaz";
                this.txt_sifre_tekrar.HasError = true;
                return;
            }
            else if(Password != PasswordAgain)
            {
                this.txt_sifre.ErrorText = "Şifreler Eşleşmiyor";
                this.txt_sifre_tekrar.ErrorText = "Şifreler Eşleşmiyor";
                this.txt_sifre.HasError = true;
                this.txt_sifre_tekrar.HasError = true;
                return;
            }
            model.Adi = Adi;
            model.Soyadi = Soyadi;
            model.Email = Email;
            model.TcNo = TcNo;
            model.Tel = Tel;
            // Tel2 is the one value copied without a check, so it may be null or empty in the
            // JSON.
            model.Tel2 = txt_telefon_2.Text;
            model.Password = Password;
            using HttpClient http = new HttpClient();
            // 0 hours, 0 minutes, 5 seconds; a slower request throws and lands in the catch below.
            http.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                // The whole model is sent as one query value; EscapeDataString percent-encodes the
                // JSON's braces, quotes and colons so they survive in the URL.
                using var Api = http.GetAsync(Session.GetApiUrl() + "Login/CustomerClientSave" + "?a=" + Uri.EscapeDataString(JsonConvert.SerializeObject(model))).Result;
                if (Api.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The body is read as DefaultReturn; if it deserializes to null, reading
                    // Obj.Result throws and the catch shows the generic alert.
                    DefaultReturn Obj = JsonConvert.DeserializeObject<DefaultReturn>(Api.Content.ReadAsStringAsync().Result);
                    if (Obj.Result)
                    {
                        DisplayAlert("Bilgi", "Üyelik kaydınız oluşturulmuştur.", "OK");
                        // Login runs only after the server reports success, and it reuses the
                        // credentials that have just been checked.
                        Login(Email,Password);
                    }
                    else
                    {
                        DisplayAlert("Uyarı", "Bir Hata Oluştu."+Obj.Message, "OK");
                    }
                }
                else
                {
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                }
            }
            catch (Exception ex)
            {
                // Covers timeouts, connection failures and JSON errors. Login catches its own
                // exceptions, so none of them reach this block.
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }
        }

        /// <summary>
        /// Same flow as btn_kaydet_Clicked for the corporate form: reset the flags, check the
        /// fields in order and stop at the first failure, then save to CustomerCorporateSave and
        /// log in on success.
        /// </summary>
        private void btn_k_kaydet_Clicked(object sender, EventArgs e)
        {
            txt_k_unvan.HasError = false;
            txt_k_email.HasError = false;
            txt_k_vergidairesi.HasError = false;
            txt_k_vergino.HasError = false;
            txt_k_telefon.HasError = false;
            txt_k_sifre.HasError = false;
            txt_k_sifre_tekrar.HasError = false;
            CustomerCorporate model = new CustomerCorporate();
            string Unvan = txt_k_unvan.Text;
            if (string.IsNullOrEmpty(Unvan))
            {
                this.txt_k_unvan.HasError = true;
                return;
            }
            string Email = txt_k_email.Text;
            if (string.IsNullOrEmpty(Email))
            {
                this.txt_k_email.HasError = true;
                return;
            }
            string VergiDairesi = txt_k_vergidairesi.Text;
            if (string.IsNullOrEmpty(VergiDairesi))
            {
                this.txt_k_vergidairesi.HasError = true;
                return;
            }
            string VergiNo = txt_k_vergino.Text;
            if (string.IsNullOrEmpty(VergiNo))
            {
                this.txt_k_vergino.HasError = true;
                return;
            }
            string Tel = txt_k_telefon.Text;
            if (string.IsNullOrEmpty(Tel))
            {
                this.txt_k_telefon.HasError = true;
                return;
            }
            string Password = txt_k_sifre.Text;
            if (string.IsNullOrEmpty(Password))
            {
                this.txt_k_sifre.ErrorText = "Bu Alan Boş Olamaz";
                this.txt_k_sifre.HasError = true;
                return;
            }
            string PasswordAgain = txt_k_sifre_tekrar.Text;
            if (string.IsNullOrEmpty(PasswordAgain))
            {
                this.txt_k_sifre_tekrar.ErrorText = "Bu Alan Boş Olamaz";
                this.txt_k_sifre_tekrar.HasError = true;
                return;
            }
            else if (Password != PasswordAgain)
            {
                // Both password fields get the mismatch text and are flagged together, because
                // neither field alone can be marked as the wrong one.
                this.txt_k_sifre.ErrorText = "Şifreler Eşleşmiyor";
                this.txt_k_sifre_tekrar.ErrorText = "Şifreler Eşleşmiyor";
                this.txt_k_sifre.HasError = true;
                this.txt_k_sifre_tekrar.HasError = true;
                return;
            }
            model.Unvan = Unvan;
            model.Email = Email;
            model.VergiDairesi = VergiDairesi;
            model.VergiNo = VergiNo;
            model.Tel = Tel;
            model.Tel2 = txt_k_telefon_2.Text;
            model.Password = Password;
            using HttpClient http = new HttpClient();
            http.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                // Same single escaped JSON parameter "a" as the personal save, sent to the
                // corporate endpoint.
                using var Api = http.GetAsync(Session.GetApiUrl() + "Login/CustomerCorporateSave" + "?a=" + Uri.EscapeDataString(JsonConvert.SerializeObject(model))).Result;
                if (Api.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    DefaultReturn Obj = JsonConvert.DeserializeObject<DefaultReturn>(Api.Content.ReadAsStringAsync().Result);
                    if (Obj.Result)
                    {
                        DisplayAlert("Bilgi", "Üyelik kaydınız oluşturulmuştur.", "OK");
                        Login(Email, Password);
                    }
                    else
                    {
                        DisplayAlert("Uyarı", "Bir Hata Oluştu." + Obj.Message, "OK");
                    }
                }
                else
                {
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }
        }

        /// <summary>
        /// Sends email as "a" and password as "b", each escaped on its own. A body that
        /// deserializes to null is treated as wrong credentials, not as an API failure.
        /// </summary>
        private void Login(string email, string password)
        {
            using HttpClient http = new HttpClient();
            http.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                using var Api = http.GetAsync(Session.GetApiUrl() + "Login/Login" + "?a=" + Uri.EscapeDataString(email) + "&b=" + Uri.EscapeDataString(password)).Result;
                if (Api.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    User Obj = JsonConvert.DeserializeObject<User>(Api.Content.ReadAsStringAsync().Result);
                    if (Obj != null)
                    {
                        // The user is stored in Session before Home is built and pushed.
                        Session.SetUser(Obj);
                        Home m = new Home();
                        // Home's Detail is replaced with a NavigationPage that wraps the Warranty
                        // page, so the user lands there after signing up.
                        m.Detail = new NavigationPage(new Warranty.Warranty());
                        m.IsPresented = false;
                        // The push is not awaited, and the sign-up page stays on the stack under
                        // the modal page.
                        Navigation.PushModalAsync(m);
                    }
                    else
                    {
                        DisplayAlert("Uyarı", "Kullanıcı Kodu veya Şifre Yanlış!", "OK");
                    }
                }
                else
                {
                    DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
                }
            }
            catch (Exception ex)
            {
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }
        }
    }
}
