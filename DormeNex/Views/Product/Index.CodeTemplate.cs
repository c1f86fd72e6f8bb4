/*
 * Builds the product page and, in code, a row template for a three-column product list. The
 * constructor adds a debug-only resource entry and then loads the page's markup. LoadDataTemplate
 * returns a DataTemplate whose factory builds a fresh grid per item: three labels bound to
 * Ozellik, TalravikKod and UniversalKod share the first row, and a thin gray divider fills the
 * second.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace DormeNex.Views.Product
{
    public partial class Index : ContentPage
    {        

        public Index()
        {
            // Only while a debugger is attached, each new page stores a new GUID under this key;
            // it is added before InitializeComponent, so the entry exists when the markup loads.
            if (System.Diagnostics.Debugger.IsAttached)
                this.Resources.Add("HotReloadForceResourcesRefreshKey", Guid.NewGuid().ToString());

            InitializeComponent();
        }

        #region Template
        /// <summary>
        /// The factory runs each time the template is realized, so every row gets its own grid and
        /// labels, and their bindings resolve against that row's item.
        /// </summary>
        private DataTemplate LoadDataTemplate() => new DataTemplate(() =>
        {
            Grid gridDesign = new Grid { };
            {
                // Star widths are proportional: 34 + 33 + 33 = 100, so at a width of 1000 units
                // the first column gets 340 and the others 330 each.
                ColumnDefinition colDef1 = new ColumnDefinition { Width = new GridLength(34, GridUnitType.Star) };
                ColumnDefinition colDef2 = new ColumnDefinition { Width = new GridLength(33, GridUnitType.Star) };
                ColumnDefinition colDef3 = new ColumnDefinition { Width = new GridLength(33, GridUnitType.Star) };

                // Both rows size to content: row 0 fits the tallest label, row 1 fits the 1-unit
                // divider.
                RowDefinition rowDef1 = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };
                RowDefinition rowDef2 = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };

                gridDesign.ColumnDefinitions.Add(colDef1);
                gridDesign.ColumnDefinitions.Add(colDef2);
                gridDesign.ColumnDefinitions.Add(colDef3);

                gridDesign.RowDefinitions.Add(rowDef1);
                gridDesign.RowDefinitions.Add(rowDef2);

                // Thickness(5, 10) gives 5 units left and right and 10 units top and bottom.
                Label feature = new Label
                {
                    Padding = new Thickness(5, 10),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 12
                };
                {
                    Grid.SetRow(feature, 0);
                    Grid.SetColumn(feature, 0);
                    Binding bnd = new Binding("Ozellik");
                    feature.SetBinding(Label.TextProperty, bnd);
                    gridDesign.Children.Add(feature);
                }

                Label talravikCode = new Label
                {
                    Padding = new Thickness(5, 10),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 12
                };
                {
                    Grid.SetRow(talravikCode, 0);
                    Grid.SetColumn(talravikCode, 1);
                    Binding bnd = new Binding("TalravikKod");
                    talravikCode.SetBinding(Label.TextProperty, bnd);
                    gridDesign.Children.Add(talravikCode);
                }

                Label universalCode = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    Padding = new Thickness(5, 10),
                    FontSize = 12
                };
                {
                    Grid.SetRow(universalCode, 0);
                    Grid.SetColumn(universalCode, 2);
                    Binding bnd = new Binding("UniversalKod");
                    universalCode.SetBinding(Label.TextProperty, bnd);
                    gridDesign.Children.Add(universalCode);
                }

                // Pinned to the top of row 1; the span of 3 matches the three column definitions
                // so the line runs the full width.
                BoxView boxView = new BoxView
                {
                    Color = Color.FromRgb(206, 206, 206),
                    HeightRequest = 1,
                    VerticalOptions = LayoutOptions.Start
                };
                {
                    Grid.SetRow(boxView, 1);
                    Grid.SetColumnSpan(boxView, 3);
                    gridDesign.Children.Add(boxView);
                }
            }            

            return gridDesign;
        });
        #endregion
    }
}
