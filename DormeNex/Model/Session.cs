/*
 * Process-wide static state and fixed lookup lists: the current User, the category tree, and the
 * API and site addresses. The four category getters return the live lists inside the AllCategories
 * last given to SetAllCategories, so a change made through one caller is seen by all. A later
 * SetAllCategories changes only what later calls return, and passing null makes those getters
 * throw. The choice lists are built anew on each call. RealmUser replaces every stored login
 * record with one; RealmUserForget removes the records with a given username.
 */
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DormeNex.Model
{
    public static class Session
    {
        /// <summary>
        /// Null until SetUser is called, so GetUser returns null before then.
        /// </summary>
        static User user;
        static AllCategories allCategories = new AllCategories();

        public static User GetUser() => user;

        public static void SetUser(User value) => user = value;

        /// <summary>
        /// The DORMENEX_API_URL environment variable overrides the built-in address when set; the
        /// built-in one ends in "/Api/".
        /// </summary>
        public static string GetApiUrl() => Environment.GetEnvironmentVariable("DORMENEX_API_URL") ?? "https://store.example/Api/";

        public static string GetSiteUrl() => "https://store.example/";

        public static void SetAllCategories(AllCategories value) => allCategories = value;

        public static List<Category> Categories() => allCategories.Categories;

        public static List<MainCategory> MainCategories() => allCategories.MainCategories;

        public static List<SubCategory> SubCategories() => allCategories.SubCategories;

        public static List<FourCategory> FourCategories() => allCategories.FourCategories;

        // Id 0: bir online platformdan alındı, platform seçilir; diğerleri mağaza adı ister.
        public static List<Static> AlimTipleri() => new List<Static>
        {
            new Static { Id = 0, Adi = "Online Platform" },
            new Static { Id = 1, Adi = "Mağaza" }
        };

        public static List<Static> Platformlar() => new List<Static>
        {
            new Static { Id = 0, Adi = "Trendyol" },
            new Static { Id = 1, Adi = "Hepsiburada" },
            new Static { Id = 2, Adi = "N11" },
            new Static { Id = 3, Adi = "Amazon" }
        };

        // Id 2 plaka istemez.
        public static List<Static> KullanimAlanlari() => new List<Static>
        {
            new Static { Id = 0, Adi = "Binek Araç" },
            new Static { Id = 1, Adi = "Ticari Araç" },
            new Static { Id = 2, Adi = "Diğer" }
        };

        public static void RealmUser(string username, string password)
        {
            using var realm = Realm.GetInstance();
            realm.Write(() =>
            {
                // All stored records go first, so exactly one remains after the write. ToList
                // gathers them before the loop starts removing.
                foreach (var old in realm.All<Model.RealmUser>().ToList())
                    realm.Remove(old);
                realm.Add(new Model.RealmUser { Username = username, Password = password });
            });
        }

        public static void RealmUserForget(string username, string password)
        {
            using var realm = Realm.GetInstance();
            realm.Write(() =>
            {
                foreach (var old in realm.All<Model.RealmUser>().Where(x => x.Username == username).ToList())
                    realm.Remove(old);
            });
        }
    }
}
