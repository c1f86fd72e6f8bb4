/*
 * Builds, in code, the item template for a list of names: each item is a one-column grid with its
 * bound name label above a separator.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;

namespace DormeNex.Views.Warranty
{
	public partial class WarrantySave : ContentPage
	{
		private static DataTemplate CreateNameItemTemplate ()
		{
			// The factory runs for every item view needed, so each item gets its own grid.
			return new DataTemplate (CreateNameItemView);
		}

		private static object CreateNameItemView ()
		{
			var grid = new Grid ();
			// With one column, the star weight of 100 just fills the full width.
			grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (100, GridUnitType.Star) });
			grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });

			var nameLabel = new Label { FontSize = 16 };
			// Binds to the item's Adi property through the BindingContext.
			nameLabel.SetBinding (Label.TextProperty, "Adi");
			Grid.SetRow (nameLabel, 0);
			Grid.SetColumn (nameLabel, 0);
			grid.Children.Add (nameLabel);

			var separator = new BoxView ();
			Grid.SetRow (separator, 1);
			Grid.SetColumn (separator, 0);
			grid.Children.Add (separator);

			return grid;
		}
	}

   
}
