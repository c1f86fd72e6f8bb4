/*
 * Builds a product cell as a view tree. An outer grid with one 170-unit column holds a rounded,
 * bordered frame, and the frame holds an image above a label. The image, label and tap parameter
 * read Gorsel, UrunAdi and Id from whatever object becomes the binding context.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DormeNex.Views.Product {
	public partial class Index {

		private object LoadProductTemplate() {
			var grid = new Grid();
			var nameScope = new NameScope();
			// A fresh name scope on each grid keeps "frm_product" local to that copy, so repeated
			// calls never register a duplicate name.
			NameScope.SetNameScope(grid, nameScope);

			var frm_product = new Frame();
			((INameScope)nameScope).RegisterName("frm_product", frm_product);
			if (frm_product.StyleId == null) {
				frm_product.StyleId = "frm_product";
			}

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(170) });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			Grid.SetColumn(frm_product, 0);
			Grid.SetRow(frm_product, 0);
			frm_product.BorderColor = Color.FromHex("#CECECE");
			frm_product.Margin = new Thickness(3);
			frm_product.CornerRadius = 5f;

			var tapGesture = new TapGestureRecognizer();
			// The Id path resolves against the inherited binding context, so frm_product_Cliked
			// receives that item's Id as the tap parameter.
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("Id"));
			tapGesture.Tapped += frm_product_Cliked;
			frm_product.GestureRecognizers.Add(tapGesture);

			var contentGrid = new Grid();
			// With only one column, the star weight of 100 just means it takes the full width.
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var image = new Image {
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.End
			};
			Grid.SetColumn(image, 0);
			Grid.SetRow(image, 0);
			image.SetBinding(Image.SourceProperty, new Binding("Gorsel"));
			contentGrid.Children.Add(image);

			var label = new Label {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(5, 10),
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 10
			};
			Grid.SetColumn(label, 0);
			Grid.SetRow(label, 1);
			label.SetBinding(Label.TextProperty, new Binding("UrunAdi"));
			contentGrid.Children.Add(label);

			frm_product.Content = contentGrid;
			grid.Children.Add(frm_product);
			return grid;
		}
	}
}
