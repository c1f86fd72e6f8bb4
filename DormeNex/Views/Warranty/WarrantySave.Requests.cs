/*
 * Declares two plain property types for client and corporate records and a factory for a list item
 * template. The two types share the contact, serial, purchase, address, location and plate fields
 * and differ only in identity fields: Adi and Soyadi versus Unvan, VergiDairesi and VergiNo. The
 * template builds a two-row grid for each item, with a label bound to Adi above a BoxView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DevExpress.XamarinForms.Editors;

namespace DormeNex.Views.Warranty
{
    public partial class WarrantySave : ContentPage
    {
        /// <summary>
        /// The int location ids stay 0 unless they are set.
        /// </summary>
        public class WarrantyClient
        {
            public string Adi { get; set; }
            public string Soyadi { get; set; }
            public string Email { get; set; }
            public string Telefon { get; set; }
            public string SeriNo { get; set; }
            public string AlimTipi { get; set; }
            public string AlimYeri { get; set; }
            public string Adres { get; set; }
            public int IlceId { get; set; }
            public int ilid { get; set; }
            public int UlkeId { get; set; }
            public string KullanimAlani { get; set; }
            public string Plaka { get; set; }
        }

        /// <summary>
        /// Holds the same shared fields as WarrantyClient, so code filling either type sets them
        /// the same way.
        /// </summary>
        public class WarrantyCorporate
        {
            public string Unvan { get; set; }
            public string VergiDairesi { get; set; }
            public string VergiNo { get; set; }
            public string Email { get; set; }
            public string Telefon { get; set; }
            public string SeriNo { get; set; }

            public string AlimTipi { get; set; }
            public string AlimYeri { get; set; }
            public string Adres { get; set; }
            public int IlceId { get; set; }
            public int ilid { get; set; }

            public int UlkeId { get; set; }
            public string KullanimAlani { get; set; }
            public string Plaka { get; set; }
        }

        private static DataTemplate CreateAdiItemTemplate()
        {
            // The factory lambda runs each time the template is inflated, so every item gets its
            // own grid, label and separator.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10, 0) };
                // There is only one star column, so it takes the full width and the weight of 100
                // has no effect.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var label = new Label { FontSize = 16 };
                // The path is resolved against each item's BindingContext, so for
                // WarrantyCorporate, which has no Adi, the label stays empty.
                label.SetBinding(Label.TextProperty, "Adi");
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 0);
                grid.Children.Add(label);

                var separator = new BoxView();
                // The BoxView goes in row 1, directly under the label.
                Grid.SetRow(separator, 1);
                Grid.SetColumn(separator, 0);
                grid.Children.Add(separator);

                return grid;
            });
        }
    }
}
