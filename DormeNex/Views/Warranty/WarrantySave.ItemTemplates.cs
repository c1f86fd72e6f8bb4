/*
 * Builds the per-item views for three string fields of a list item: given name ("Adi"), surname
 * ("Soyadi") and "TCKimlikNo". Each template class has a LoadDataTemplate method that creates a
 * new Grid with one full-width column and two auto-height rows. Row 0 holds a 16-point Label bound
 * to one item property, and row 1 holds a BoxView. The three layouts are identical apart from the
 * binding path.
 */
using Xamarin.Forms;

namespace DormeNex.Views.Warranty
{
    public partial class WarrantySave : ContentPage
    {
        private sealed partial class AdiItemTemplate
        {
            /// <summary>
            /// Returns a fresh Grid on each call, so each list item gets its own view tree rather
            /// than sharing controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new Grid();
                // With a single star column, the weight of 100 has no visible effect and the
                // column takes the full width; the weight only matters relative to other star
                // columns.
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
                // Both rows are Auto, so each row's height follows its content: the label's text
                // height above and the BoxView below.
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var Adı = new Label { FontSize = 16 };
                Grid.SetRow(Adı, 0);
                Grid.SetColumn(Adı, 0);
                // The path is a plain string resolved against the item's BindingContext at
                // runtime, so renaming the item property means updating this text too.
                Adı.SetBinding(Label.TextProperty, "Adi");
                root.Children.Add(Adı);

                var boxview1 = new BoxView();
                Grid.SetRow(boxview1, 1);
                Grid.SetColumn(boxview1, 0);
                root.Children.Add(boxview1);
                return root;
            }
        }
        private sealed class SoyadiItemTemplate
        {
            internal object[] parentValues;
            internal WarrantySave root;
            public SoyadiItemTemplate()
            {
            }
            internal object LoadDataTemplate()
            {
                // Same layout as the Adi template; only the binding path differs.
                var root = new Grid();
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var Soyadı = new Label { FontSize = 16 };
                Grid.SetRow(Soyadı, 0);
                Grid.SetColumn(Soyadı, 0);
                Soyadı.SetBinding(Label.TextProperty, "Soyadi");
                root.Children.Add(Soyadı);

                var boxview1 = new BoxView();
                Grid.SetRow(boxview1, 1);
                Grid.SetColumn(boxview1, 0);
                root.Children.Add(boxview1);
                return root;
            }
        }
        private sealed class TCKimlikNoItemTemplate
        {
            internal object[] parentValues;
            internal WarrantySave root;
            public TCKimlikNoItemTemplate()
            {
            }
            internal object LoadDataTemplate()
            {
                var root = new Grid();
                root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var TCKimlikNo = new Label { FontSize = 16 };
                Grid.SetRow(TCKimlikNo, 0);
                Grid.SetColumn(TCKimlikNo, 0);
                // Binds to the item's "TCKimlikNo" property. As with the other templates, the path
                // is a string checked only at runtime.
                TCKimlikNo.SetBinding(Label.TextProperty, "TCKimlikNo");
                root.Children.Add(TCKimlikNo);

                var boxview1 = new BoxView();
                Grid.SetRow(boxview1, 1);
                Grid.SetColumn(boxview1, 0);
                root.Children.Add(boxview1);
                return root;
            }
        }
        private sealed partial class ah
        {
            internal object[] parentValues;
            internal WarrantySave root;
            public ah()
            {
            }
        }
    }
}
