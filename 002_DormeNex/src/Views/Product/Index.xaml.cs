using System;

using DormeNex.Models;
using DormeNex.Workers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Product {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Index {
	}
}
