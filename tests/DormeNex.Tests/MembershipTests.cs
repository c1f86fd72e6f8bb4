using DevExpress.XamarinForms.Editors;
using DormeNex.Model;
using Xunit;

namespace DormeNex.Tests
{
    public class MembershipTests
    {
        [Fact]
        public void Login_marks_an_empty_field_alerts_wrong_credentials_and_signs_in_onto_warranty()
        {
            using var app = new AppRun();
            // Signed out, the warranty button opens the login. Saving with both fields empty flags
            // the username.
            app.Do("tap btn_garanti_kayit", "tap GİRİŞ YAP");
            Assert.True(app.Find<TextEdit>("txt_username").HasError);
            // Once the username is filled, its mark is cleared and the password is flagged
            // instead.
            app.Do("type txt_username uye@ornek.com", "tap GİRİŞ YAP");
            Assert.False(app.Find<TextEdit>("txt_username").HasError);
            Assert.True(app.Find<PasswordEdit>("txt_password").HasError);
            app.Do("type txt_password yanlis", "tap GİRİŞ YAP");
            // Wrong credentials give exactly one alert and leave Session without a user.
            Assert.Equal(new[] { "Kullanıcı Kodu veya Şifre Yanlış!" }, app.Alerts);
            Assert.Null(Session.GetUser());
            app.Do("type txt_password 123456", "tap GİRİŞ YAP");
            Assert.Contains("== Warranty", app.Screen);
            // Signed in as id 1, both the home's warranty button and menu entry 4 now go straight
            // to Warranty instead of the login.
            Assert.Equal(1, Session.GetUser().Id);
            app.Do("select MenuItemsListView 0", "tap btn_garanti_kayit");
            Assert.Contains("== Warranty", app.Screen);
            app.Do("select MenuItemsListView 0", "select MenuItemsListView 4");
            Assert.Contains("== Warranty", app.Screen);
        }

        [Fact]
        public void Beni_Hatirla_keeps_the_credentials_for_the_next_start_and_unticked_forgets_them()
        {
            // The three runs share one realm file: only the first deletes it. Each run starts
            // signed out, so the second and third meet the login page again.
            using (var app = new AppRun())
                app.Do("tap btn_garanti_kayit", "type txt_username uye@ornek.com", "type txt_password 123456", "check chk_benihatirla", "tap GİRİŞ YAP");
            using (var app = new AppRun(forget: false))
            {
                app.Do("tap btn_garanti_kayit");
                Assert.Equal("uye@ornek.com", app.Find<TextEdit>("txt_username").Text);
                Assert.Equal("123456", app.Find<PasswordEdit>("txt_password").Text);
                Assert.True(app.Find<CheckEdit>("chk_benihatirla").IsChecked);
                // check taps the box, so here it unticks it. Signing in unticked must then remove
                // the remembered credentials.
                app.Do("check chk_benihatirla", "tap GİRİŞ YAP");
            }
            using (var app = new AppRun(forget: false))
            {
                app.Do("tap btn_garanti_kayit");
                // After the unticked sign-in, the next start shows empty fields and an unticked
                // box.
                Assert.Null(app.Find<TextEdit>("txt_username").Text);
                Assert.False(app.Find<CheckEdit>("chk_benihatirla").IsChecked);
            }
        }

        [Fact]
        public void The_two_ticks_switch_the_forms_and_one_stays_ticked()
        {
            using var app = new AppRun();
            // Sign-up shows one of two forms. Ticking Kurumsal swaps in the corporate fields and
            // hides the individual ones.
            app.Do("tap btn_garanti_kayit", "tap Üye Ol", "check chk_kurumsal");
            Assert.Contains("#txt_k_unvan", app.Screen);
            Assert.DoesNotContain("#txt_adi", app.Screen);
            // Tapping the already ticked box leaves it ticked. Only ticking Bireysel unticks
            // Kurumsal and brings the individual fields back.
            app.Do("check chk_kurumsal");
            Assert.True(app.Find<CheckEdit>("chk_kurumsal").IsChecked);
            app.Do("check chk_bireysel");
            Assert.False(app.Find<CheckEdit>("chk_kurumsal").IsChecked);
            Assert.Contains("#txt_adi", app.Screen);
            app.Do("check chk_bireysel");
            Assert.True(app.Find<CheckEdit>("chk_bireysel").IsChecked);
        }

        /// <summary>
        /// Runs once per form. first is the suffix of the form's first field. name, field, idNumber
        /// and phone carry their typed value, while email, password and again are bare field names
        /// that get a value appended.
        /// </summary>
        [Theory]
        [InlineData("", "adi", "txt_adi Ali", "txt_soyadi Veli", "txt_email", "txt_tc_kimlik_no 12345678901", "txt_telefon 5551112233", "txt_sifre", "txt_sifre_tekrar", "btn_kaydet")]
        [InlineData("check chk_kurumsal", "k_unvan", "txt_k_unvan Dorse A.Ş.", "txt_k_vergidairesi Kadıköy", "txt_k_email", "txt_k_vergino 1234567890", "txt_k_telefon 2161112233", "txt_k_sifre", "txt_k_sifre_tekrar", "btn_k_kaydet")]
        public void Sign_up_checks_each_field_and_the_passwords_then_saves_signs_in_and_refuses_a_used_email(
            string form, string first, string name, string field, string email, string idNumber, string phone, string password, string again, string save)
        {
            using var app = new AppRun();
            app.Do("tap btn_garanti_kayit", "tap Üye Ol");
            if (form != "")
                app.Do(form);
            // Saving the empty form flags its first field.
            app.Do("tap " + save);
            Assert.True(app.Find<TextEdit>("txt_" + first).HasError);
            // The passwords abc and abd differ, so this save stops at the password check: it
            // raises no alert and puts the same message on both password fields.
            app.Do("type " + name, "type " + field, "type " + email + " uye@ornek.com", "type " + idNumber, "type " + phone,
                "type " + password + " abc", "type " + again + " abd", "tap " + save);
            Assert.False(app.Find<TextEdit>("txt_" + first).HasError);
            foreach (var edit in new[] { password, again })
            {
                Assert.True(app.Find<PasswordEdit>(edit).HasError);
                Assert.Equal("Şifreler Eşleşmiyor", app.Find<PasswordEdit>(edit).ErrorText);
            }
            app.Do("type " + again + " abc", "tap " + save);
            Assert.Equal(new[] { "Bir Hata Oluştu. Bu e-posta adresi zaten kayıtlı." }, app.Alerts);
            // A new email succeeds. The success alert comes second, the app moves to Warranty, and
            // Session holds the new member as id 2.
            app.Do("type " + email + " yeni@ornek.com", "tap " + save);
            Assert.Equal("Üyelik kaydınız oluşturulmuştur.", app.Alerts[1]);
            Assert.Contains("== Warranty", app.Screen);
            Assert.Equal(2, Session.GetUser().Id);
        }
    }
}
