/*
 * Runs a login page that pre-fills credentials from the first stored Realm user and checks that
 * both fields are filled. It then sends them to the API login endpoint and reads a User from an OK
 * response. On success the user goes into Session, the remember-me choice is passed to Session,
 * and a Home flyout with a Warranty detail page is pushed modally. The other two buttons push the
 * same Home flyout with a sign-up page or a warranty-save page, with no login.
 */
using System;
using System.Linq;
using System.Net.Http;
using DormeNex.Model;
using DormeNex.Views.Menu;
using DormeNex.Views.Warranty;
using Newtonsoft.Json;
using Realms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        public Login()
        {
            InitializeComponent();

            using var realm = Realm.GetInstance();
            // Only the first RealmUser is read; when none exists the fields stay empty and the
            // checkbox keeps its default.
            var benHatirla = realm.All<RealmUser>().FirstOrDefault();

            if (benHatirla != null)
            {
                txt_username.Text = benHatirla.Username;
                txt_password.Text = benHatirla.Password;
                chk_benihatirla.IsChecked = true;
            }
        }

        private void btn_login_Clicked(object sender, EventArgs e)
        {
            // Flags are cleared first so an earlier error does not linger; only the first empty
            // field is flagged, because each check returns.
            txt_username.HasError = false;
            txt_password.HasError = false;

            var email = txt_username.Text;
            if (string.IsNullOrEmpty(email))
            {
                txt_username.HasError = true;
                return;
            }

            var pw = txt_password.Text;
            if (string.IsNullOrEmpty(pw))
            {
                txt_password.HasError = true;
                return;
            }

            using HttpClient httpClient = new HttpClient();
            // A timeout after five seconds throws into the catch, so it shows the same alert as a
            // non-OK status.
            httpClient.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                // Both values are escaped so an & or = inside the email or password cannot split
                // the query string.
                var url = Session.GetApiUrl() + "Login/Login?a=" + Uri.EscapeDataString(email) + "&b=" + Uri.EscapeDataString(pw);
                using var result = httpClient.GetAsync(url).GetAwaiter().GetResult();

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var user = JsonConvert.DeserializeObject<User>(result.Content.ReadAsStringAsync().GetAwaiter().GetResult());

                    // A body that deserializes to null, such as the JSON literal null, is treated
                    // as wrong credentials.
                    if (user != null)
                    {
                        Session.SetUser(user);

                        if (chk_benihatirla.IsChecked == true)
                        {
                            Session.RealmUser(email, pw);
                        }
                        else
                        {
                            Session.RealmUserForget(email, pw);
                        }

                        // Detail and IsPresented are set before the push, so the flyout opens
                        // closed on the warranty page.
                        FlyoutPage m = new Home();
                        m.Detail = new NavigationPage(new Warranty.Warranty());
                        m.IsPresented = false;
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
            catch (Exception)
            {
                DisplayAlert("Uyarı", "Api Doğrulanamadı!", "OK");
            }
        }

        private void btn_uye_ol_Clicked(object sender, EventArgs e)
        {
            FlyoutPage m = new Home();
            m.Detail = new NavigationPage(new SignUp());
            m.IsPresented = false;
            Navigation.PushModalAsync(m);
        }

        private void btn_uyeliksiz_islem_Clicked(object sender, EventArgs e)
        {
            FlyoutPage m = new Home();
            m.Detail = new NavigationPage(new WarrantySave());
            m.IsPresented = false;
            Navigation.PushModalAsync(m);
        }
    }
}
