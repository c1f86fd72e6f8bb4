using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Warranty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarrantySave : ContentPage
    {
    }
}
