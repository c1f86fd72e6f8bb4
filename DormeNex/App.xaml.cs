/*
 * Starts the application: InitializeComponent runs first, then a new Home page becomes the main
 * page.
 */
using DormeNex.Views.Menu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new Home();
        }
    }
}
