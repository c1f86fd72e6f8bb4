// Stand-in for Xamarin.Forms: the value types that the pages write as text (colours, thickness, grid lengths,
// layout options, image sources, keyboards), styles and resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms
{
    public struct Color
    {
        public static readonly Color Transparent = new Color(0, 0, 0, 0);
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color White = new Color(1, 1, 1);

        public Color(double r, double g, double b, double a = 1)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }

        public static Color FromRgb(int r, int g, int b) => new Color(r / 255.0, g / 255.0, b / 255.0);

        /// <summary>
        /// A four-digit #ARGB value is not expanded here, unlike Xamarin.Forms, so it is read as a
        /// plain number with zero alpha; for example F0F0 gives A 0, R 0 and G and B at 240/255.
        /// </summary>
        public static Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            if (hex.Length == 3)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            var argb = uint.Parse(hex.Length == 6 ? "FF" + hex : hex, NumberStyles.HexNumber);
            return new Color((argb >> 16 & 255) / 255.0, (argb >> 8 & 255) / 255.0, (argb & 255) / 255.0, (argb >> 24) / 255.0);
        }

        internal static Color Parse(string text) => FromHex(text);
    }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }

        internal static Thickness Parse(string text)
        {
            var v = text.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return v.Length == 1 ? new Thickness(v[0]) : v.Length == 2 ? new Thickness(v[0], v[1]) : new Thickness(v[0], v[1], v[2], v[3]);
        }
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength
    {
        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute) { }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        internal static GridLength Parse(string text)
        {
            text = text.Trim();
            if (text.Equals("auto", StringComparison.OrdinalIgnoreCase))
                return Auto;
            if (text.EndsWith("*"))
                return new GridLength(text.Length == 1 ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
            return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    public sealed class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public sealed class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }
    }

    public enum TextAlignment { Start, Center, End }

    [Flags]
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }

    public enum SeparatorVisibility { Default, None }

    public enum StackOrientation { Vertical, Horizontal }

    public enum ItemsLayoutOrientation { Vertical, Horizontal }

    public enum Aspect { AspectFit, AspectFill, Fill }

    public class Keyboard
    {
        public static Keyboard Numeric { get; } = new Keyboard();
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };

        public static implicit operator ImageSource(string source) =>
            Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http") ? FromUri(uri) : FromFile(source);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public override string ToString() => File;
    }

    public sealed class UriImageSource : ImageSource
    {
        public Uri Uri { get; set; }

        public override string ToString() => Uri.ToString();
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }
}
