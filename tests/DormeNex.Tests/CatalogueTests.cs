/*
 * Drives the app through the catalogue with touch commands and checks the rendered screen text. It
 * covers the four category levels down to a product page and the header row that opens the
 * products of the level above. It also covers product pages reached from the home and from a list,
 * and the alerts when the API refuses an id, stops, or the phone goes offline. Each test starts
 * its own AppRun, with the realm file deleted and the API running.
 */
using Xunit;

namespace DormeNex.Tests
{
    public class CatalogueTests
    {
        [Fact]
        public void Walk_from_the_categories_down_to_a_fourth_level_product_and_on_to_a_similar_one()
        {
            using var app = new AppRun();
            // Menu entry 2 is Kategoriler, and each select takes the first row of the next level:
            // Dorse, Damperli Dorse, Hardox Damper, İki Dingilli. The last select lands on the
            // fourth level's product list.
            app.Do("select MenuItemsListView 2", "select lst_categories 0", "select lst_maincategories 0", "select lst_subcategories 0", "select lst_fourcategories 0");
            Assert.Contains("== FourCategoryProducts", app.Screen);
            Assert.Contains("İki Dingilli  #lbl_categoryName", app.Screen);
            Assert.Contains("cll_products: 3 items", app.Screen);
            app.Do("item cll_products 0");
            var page = app.Screen;
            // The page lists every category level of the product, its size and package lines, its
            // feature texts and its similar products. A product lacking them hides those lines, as
            // the home test below checks.
            foreach (var line in new[] { "image https://store.example/Assets/Products/p1-2.jpg", "Ürün Kodu : HD-225", "Marka : DormeNex",
                "Kategori : Dorse", "Ana Kategori : Damperli Dorse", "Alt Kategori : Hardox Damper", "Kategori 4 : İki Dingilli",
                "Ebat(mm) : 2550 x 9200 x 3100 x 7200", "Paket(mm) : 2600 x 9300 x 3200 x 7400", "Hardox 450 taban sacı", "Alüminyum jant",
                "cll_similar_products: 2 items", "[0] image https://store.example/Assets/Products/p2.jpg | Hardox Damper Dorse 28 m³" })
                Assert.Contains(line, page);
            // Opening a similar product replaces the page with that product, here code HD-228.
            app.Do("item cll_similar_products 0");
            Assert.Contains("Ürün Kodu : HD-228", app.Screen);
        }

        [Fact]
        public void Each_level_opens_the_next_one_or_its_products_the_header_row_those_of_the_level_above_and_each_list_its_products()
        {
            using var app = new AppRun();
            // Checks the page name, the title row and the product count. It then opens the first
            // product, which must land on the product page Index.
            void Shows(string page, string title, int products)
            {
                Assert.Contains("== " + page, app.Screen);
                Assert.Contains(title + "  #lbl_categoryName", app.Screen);
                Assert.Contains($"cll_products: {products} items", app.Screen);
                app.Do("item cll_products 0");
                Assert.Contains("== Index", app.Screen);
            }
            // Choosing Yedek Parça opens its products at once, as no level below is offered for
            // it.
            app.Do("select MenuItemsListView 2", "select lst_categories 1");
            Shows("CategoryProducts", "Yedek Parça", 3);
            // Choosing the first row again on the next page opens that level's products, because
            // that row is the header naming the level above. Dorse's 6 match Damperli Dorse's 5
            // plus Tenteli Dorse's 1, and Damperli's 5 match Hardox's 4 plus Havuz's 1.
            app.Do("select MenuItemsListView 2", "select lst_categories 0", "select lst_categories 0");
            Shows("CategoryProducts", "Dorse", 6);
            app.Do("select MenuItemsListView 2", "select lst_categories 0", "select lst_maincategories 1");
            Shows("MainCategoryProducts", "Tenteli Dorse", 1);
            app.Do("select MenuItemsListView 2", "select lst_categories 0", "select lst_maincategories 0", "select lst_maincategories 0");
            Shows("MainCategoryProducts", "Damperli Dorse", 5);
            app.Do("select MenuItemsListView 2", "select lst_categories 0", "select lst_maincategories 0", "select lst_subcategories 1");
            Shows("SubCategoryProducts", "Havuz Damper", 1);
            app.Do("select MenuItemsListView 2", "select lst_categories 0", "select lst_maincategories 0", "select lst_subcategories 0", "select lst_subcategories 0");
            Shows("SubCategoryProducts", "Hardox Damper", 4);
        }

        [Fact]
        public void Products_open_their_page_from_the_home_and_a_list_showing_only_what_they_have()
        {
            using var app = new AppRun();
            // The third featured product on the home has only a top category and no sizes or
            // features. Its page must hide those lines rather than show them empty.
            app.Do("item cll_featured_products 2");
            var page = app.Screen;
            Assert.Contains("Ürün Kodu : ", page);
            Assert.Contains("Kategori : Yedek Parça", page);
            foreach (var hidden in new[] { "Ana Kategori", "Alt Kategori", "Kategori 4", "Ebat(mm)", "Paket(mm)", "Ürün Özellikleri", "Ürün Ek Özellikleri" })
                Assert.DoesNotContain(hidden, page);
            // The same kind of product opened from its category list lands on the same Index page.
            app.Do("select MenuItemsListView 2", "select lst_categories 1", "item cll_products 0");
            Assert.Contains("== Index", app.Screen);
            Assert.Contains("Kategori : Yedek Parça", app.Screen);
        }

        [Fact]
        public void An_unknown_product_an_api_that_does_not_answer_and_no_connection_alert()
        {
            using var app = new AppRun();
            // Building the product page for an id the API does not know is enough to raise the API
            // alert, without ever showing the page.
            new Views.Product.Index(999);
            Assert.Equal(new[] { "Api Doğrulanamadı!" }, app.Alerts);
            app.StopApi();
            // Alerts is the phone's own list, cleared here so the next check counts only new
            // alerts.
            app.Phone.Alerts.Clear();
            app.Do("select MenuItemsListView 2", "select lst_categories 1");
            // With the API stopped, opening Kategoriler and then Yedek Parça raise three such
            // alerts between them.
            Assert.Equal(new[] { "Api Doğrulanamadı!", "Api Doğrulanamadı!", "Api Doğrulanamadı!" }, app.Alerts);
            // offline comes after the menu, so the category page is built while still connected.
            // Choosing Dorse then raises the connection alert and leaves the main category list
            // empty.
            app.Do("select MenuItemsListView 2", "offline", "select lst_categories 0");
            Assert.Contains("Lütfen internet bağlantınızı kontrol ediniz.", app.Alerts);
            Assert.Contains("lst_maincategories: 0 items", app.Screen);
        }
    }
}
