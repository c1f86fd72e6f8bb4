/*
 * Checks the static Session store directly, without starting the app. It tests the category tree
 * Session hands out level by level and the remembered credentials it keeps in a Realm database.
 */
using System.Collections.Generic;
using System.Linq;
using DormeNex.Model;
using Realms;
using Xunit;

namespace DormeNex.Tests
{
    public class SessionTests
    {
        [Fact]
        public void Session_hands_out_the_four_levels_of_the_tree_it_was_given()
        {
            // One node per level, each linked to the one above by id, so each accessor must return
            // exactly its own single node.
            Session.SetAllCategories(new AllCategories
            {
                Categories = new List<Category> { new Category { Id = 1, KategoriAdi = "A" } },
                MainCategories = new List<MainCategory> { new MainCategory { Id = 2, KategoriId = 1, Adi = "B" } },
                SubCategories = new List<SubCategory> { new SubCategory { Id = 3, AnaKategoriId = 2, Adi = "C" } },
                FourCategories = new List<FourCategory> { new FourCategory { Id = 4, AltKategoriId = 3, Adi = "D" } }
            });
            Assert.Equal("A", Session.Categories().Single().KategoriAdi);
            Assert.Equal("B", Session.MainCategories().Single().Adi);
            Assert.Equal("C", Session.SubCategories().Single().Adi);
            Assert.Equal("D", Session.FourCategories().Single().Adi);
        }

        [Fact]
        public void Credentials_are_remembered_then_forgotten_also_for_a_new_realm_instance()
        {
            // Calling AppRun first also runs its static constructor, which points the realm folder
            // at the tests' temporary one before any Realm is opened. The file there is then
            // deleted.
            AppRun.ForgetRealm();
            Session.RealmUser("a@b.com", "1");
            // A second pair replaces the first rather than adding a record.
            Session.RealmUser("c@d.com", "2");
            var kept = Realm.GetInstance().All<RealmUser>().Single();
            Assert.Equal(("c@d.com", "2"), (kept.Username, kept.Password));
            // Forgetting removes a record only when its credentials match. Each check opens a new
            // Realm instance, so it reads what was stored.
            Session.RealmUserForget("other@x.com", "3");
            Assert.Single(Realm.GetInstance().All<RealmUser>());
            Session.RealmUserForget("c@d.com", "2");
            Assert.Empty(Realm.GetInstance().All<RealmUser>());
        }
    }
}
