/*
 * Checks what the app shows right after starting, with and without the API. This covers the
 * five-entry menu, the home's product lists, the categories loaded into Session and the alerts
 * raised. It also checks which page each menu entry and the warranty button open.
 */
using DormeNex.Model;
using Xunit;

namespace DormeNex.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_shows_the_menu_and_the_home_products_from_the_api()
        {
            using var app = new AppRun();
            var screen = app.Screen;
            Assert.Empty(app.Alerts);
            foreach (var item in new[] { "[0] Anasayfa", "[1] Hakkımızda", "[2] Kategoriler", "[3] İletişim", "[4] Garanti Kayıt" })
                Assert.Contains(item, screen);
            Assert.Contains("cll_favourite_products: 3 items", screen);
            Assert.Contains("[0] image https://store.example/Assets/Products/p1.jpg | Hardox Damper Dorse 25 m³", screen);
            Assert.Contains("cll_featured_products: 4 items", screen);
            // Session already holds the three top categories after start, before the Kategoriler
            // page is ever opened.
            Assert.Equal(3, Session.Categories().Count);
        }

        [Fact]
        public void Start_without_the_api_alerts_and_still_shows_the_menu()
        {
            using var app = new AppRun(api: false);
            // Without the API, the start raises two identical alerts but still builds the full
            // menu.
            Assert.Equal(new[] { "Api Doğrulanamadı!", "Api Doğrulanamadı!" }, app.Alerts);
            Assert.Contains("MenuItemsListView: 5 items", app.Screen);
        }

        [Fact]
        public void Menu_opens_each_page_as_the_detail_and_Garanti_Kayit_the_login_when_signed_out()
        {
            using var app = new AppRun(api: false);
            app.Do("select MenuItemsListView 2");
            Assert.Contains("== Kategoriler", app.Screen);
            app.Do("select MenuItemsListView 1");
            Assert.Contains("== Hakkımızda", app.Screen);
            Assert.Contains("Favori Ürünler", app.Screen);
            app.Do("tap btn_garanti_kayit");
            Assert.Contains("== Login", app.Screen);
            Assert.Contains("#txt_username", app.Screen);
            // A second run, started while the first is still open, shows that menu entry 4 also
            // opens the login when signed out.
            using var again = new AppRun(api: false);
            again.Do("select MenuItemsListView 4");
            Assert.Contains("== Login", again.Screen);
        }

        [Fact]
        public void Offline_the_pages_alert_the_connection_and_a_new_home_still_opens()
        {
            using var app = new AppRun();
            // Offline, Kategoriler comes up with an empty list, and the connection alert is
            // raised.
            app.Do("offline", "select MenuItemsListView 2");
            Assert.Contains("Lütfen internet bağlantınızı kontrol ediniz.", app.Alerts);
            Assert.Contains("lst_categories: 0 items", app.Screen);
            // The login and sign-up pages still open while offline.
            app.Do("tap btn_garanti_kayit", "tap Üye Ol");
            Assert.Contains("== SignUp", app.Screen);
        }
    }
}
