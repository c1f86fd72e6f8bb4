/*
 * Code-behind for a Xamarin.Forms page that builds its compiled XAML and binds it to a new
 * warranty save view model.
 */
using DormeNex.Classes;
using DormeNex.Enums;
using DormeNex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Warranty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarrantySave : ContentPage
    {
        public WarrantySave()
        {
            InitializeComponent();
            // Each page instance gets its own view model, which the controls built from XAML
            // inherit as their binding context.
            BindingContext = new ViewModels.Warranty.WarrantySaveViewModel();
        }
    }
}
