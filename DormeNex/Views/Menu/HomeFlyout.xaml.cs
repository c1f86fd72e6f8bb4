/*
 * Builds the navigation side menu of a master-detail style app. The constructor checks
 * connectivity: when offline it only shows an alert and binds no view model; when online it first
 * loads the category list synchronously into Session, then binds a view model holding five fixed
 * menu items. The warranty button opens the warranty screen inside a new Home page when a user is
 * in session, and the Login page otherwise.
 */
using DormeNex.Model;
using DormeNex.Views.Warranty;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeFlyout : ContentPage
    {
        /// <summary>
        /// Exposes the XAML list so code outside the page can reach it; it is assigned right after
        /// InitializeComponent creates the control.
        /// </summary>
        public ListView ListView;

        public HomeFlyout()
        {
            InitializeComponent();
            ListView = MenuItemsListView;

            if (!Tools.Network())
            {
                DisplayAlert("Uyarı", "Lütfen internet bağlantınızı kontrol ediniz.", "OK");
            }
            else
            {
                // Categories blocks until the request finishes or fails, so Session holds
                // categories before the menu is bound.
                Categories();
                BindingContext = new HomeFlyoutViewModel();
            }

        }

        class HomeFlyoutViewModel : INotifyPropertyChanged
        {
            public ObservableCollection<HomeFlyoutMenuItem> MenuItems { get; set; }

            public HomeFlyoutViewModel()
            {
                // Only Ids 0 and 2 set a TargetType; the other three items carry no page type.
                MenuItems = new ObservableCollection<HomeFlyoutMenuItem>(new[]
                {
                    new HomeFlyoutMenuItem (){ Id = 0, Title="Anasayfa" ,TargetType = typeof(HomeDetail)},
                    new HomeFlyoutMenuItem {Id = 1, Title ="Hakkımızda"},
                    new HomeFlyoutMenuItem {Id = 2, Title="Kategoriler",TargetType = typeof(Category.Categories) },
                    new HomeFlyoutMenuItem {Id = 3, Title="İletişim"},
                    new HomeFlyoutMenuItem {Id = 4, Title="Garanti Kayıt"}
                });
            }

            #region INotifyPropertyChanged Implementation

            public event PropertyChangedEventHandler PropertyChanged;

            void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                if (PropertyChanged == null)
                    return;

                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion
        }

        private void btn_garanti_kayit_Clicked(object sender, EventArgs e)
        {
            // A non-null session user means a logged-in user.
            if (Session.GetUser() != null)
            {
                Home page = new Home();
                page.Detail = new NavigationPage(new Warranty.Warranty());
                // Keeps the new Home page's flyout closed so the warranty detail shows at once.
                page.IsPresented = false;
                Navigation.PushModalAsync(page);
            }
            else
            {
                Navigation.PushModalAsync(new Login());

            }
        }

        void Categories()
        {
            using HttpClient client = new HttpClient();
            // Five seconds; a slower reply throws and ends in the catch branch.
            client.Timeout = new TimeSpan(0, 0, 5);
            try
            {
                using HttpResponseMessage response = client.GetAsync(Session.GetApiUrl() + "Tools/Categories").GetAwaiter().GetResult();

                // Only status 200 is accepted; any other status leaves Session's categories as
                // they were.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Session.SetAllCategories(JsonConvert.DeserializeObject<AllCategories>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult()));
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
