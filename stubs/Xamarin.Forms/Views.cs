// Stand-in for Xamarin.Forms: the views and layouts that the app's pages use, as plain values (no layout, no drawing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    public class VisualElement : Element
    {
        Style style;
        ResourceDictionary resources;

        public bool IsVisible { get; set; } = true;
        public Color BackgroundColor { get; set; }
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;
        public IList<string> StyleClass { get; set; }

        public ResourceDictionary Resources => resources ?? (resources = new ResourceDictionary());

        public Style Style
        {
            get => style;
            // Applies each setter once by reflection; unlike Xamarin.Forms it does not undo the
            // old style's setters on change, and assigning null throws here instead of removing
            // the style.
            set
            {
                style = value;
                foreach (var setter in value.Setters)
                    setter.Property.SetValue(this, setter.Value);
            }
        }
    }

    public class View : VisualElement
    {
        IList<GestureRecognizer> gestureRecognizers;

        public Thickness Margin { get; set; }
        /// <summary>
        /// Both options start as the struct default, Start without expanding, whereas Xamarin.Forms
        /// views default to Fill.
        /// </summary>
        public LayoutOptions HorizontalOptions { get; set; }
        public LayoutOptions VerticalOptions { get; set; }

        public IList<GestureRecognizer> GestureRecognizers =>
            gestureRecognizers ?? (gestureRecognizers = new ElementCollection<GestureRecognizer>(this));
    }

    public class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    [ContentProperty("Children")]
    public class Layout<T> : Layout where T : View
    {
        public Layout() => Children = new ElementCollection<T>(this);

        public IList<T> Children { get; }
    }

    public class Grid : Layout<View>
    {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public double RowSpacing { get; set; }
        public double ColumnSpacing { get; set; }

        public static void SetRow(BindableObject bindable, int value) => bindable.Attached["Grid.Row"] = value;
        public static void SetColumn(BindableObject bindable, int value) => bindable.Attached["Grid.Column"] = value;
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.Attached["Grid.ColumnSpan"] = value;
    }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; }
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        View content;

        public View Content
        {
            get => content;
            set => content = Replace(content, value);
        }
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        View content;

        public View Content
        {
            get => content;
            set => content = Replace(content, value);
        }
    }

    public class Frame : ContentView
    {
        public Color BorderColor { get; set; }
        public float CornerRadius { get; set; }
    }

    public class Label : View
    {
        public static readonly BindableProperty TextProperty = new BindableProperty("Text");
        FormattedString formattedText;

        public string Text { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public Color TextColor { get; set; }
        public Thickness Padding { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
        public LineBreakMode LineBreakMode { get; set; }

        public FormattedString FormattedText
        {
            get => formattedText;
            set => formattedText = Replace(formattedText, value);
        }
    }

    [ContentProperty("Spans")]
    public class FormattedString : Element
    {
        public FormattedString() => Spans = new ElementCollection<Span>(this);

        public IList<Span> Spans { get; }

        public override string ToString() => string.Concat(Spans.Select(x => x.Text));
    }

    public class Span : Element
    {
        public string Text { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }

        public event EventHandler Clicked;

        internal void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = new BindableProperty("Source");

        public ImageSource Source { get; set; }
        public Aspect Aspect { get; set; }
    }

    public class ImageButton : View
    {
        public ImageSource Source { get; set; }
    }

    public class BoxView : View
    {
        public Color Color { get; set; }
    }

    public class IndicatorView : View
    {
    }

    // Makes a view from its template for each item, with the item as its binding context.
    public class ItemsView : View
    {
        internal readonly List<Element> Realized = new List<Element>();
        IEnumerable itemsSource;
        DataTemplate itemTemplate;

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                Realize();
            }
        }

        public DataTemplate ItemTemplate
        {
            get => itemTemplate;
            set
            {
                itemTemplate = value;
                Realize();
            }
        }

        /// <summary>
        /// Rebuilds every item's view eagerly each time ItemsSource or ItemTemplate is set and
        /// ignores later INotifyCollectionChanged changes to the source, which Xamarin.Forms item
        /// views follow.
        /// </summary>
        void Realize()
        {
            foreach (var view in Realized)
                Orphan(view);
            Realized.Clear();
            if (itemsSource == null || itemTemplate == null)
                return;
            foreach (var item in itemsSource)
            {
                var view = (Element)itemTemplate.CreateContent();
                view.BindingContext = item;
                Realized.Add(view);
                Adopt(view);
            }
        }
    }

    public class CollectionView : ItemsView
    {
        public IItemsLayout ItemsLayout { get; set; }
    }

    public class CarouselView : ItemsView
    {
        public IndicatorView IndicatorView { get; set; }
    }

    public class ListView : ItemsView
    {
        object selectedItem;

        public SeparatorVisibility SeparatorVisibility { get; set; }
        public bool HasUnevenRows { get; set; }

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value))
                    return;
                selectedItem = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) => SelectedItem = selectedItem;

        public object SelectedItem { get; }
    }

    public class Cell : Element
    {
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View view;

        public View View
        {
            get => view;
            set => view = Replace(view, value);
        }
    }

    public interface IItemsLayout
    {
    }

    public class GridItemsLayout : IItemsLayout
    {
        public ItemsLayoutOrientation Orientation { get; set; }
        public int Span { get; set; } = 1;
    }

    public class DataTemplate
    {
        readonly Func<object> loadTemplate;

        public DataTemplate(Func<object> loadTemplate) => this.loadTemplate = loadTemplate;

        public object CreateContent() => loadTemplate();
    }

    public class GestureRecognizer : Element
    {
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandParameterProperty = new BindableProperty("CommandParameter");

        public object CommandParameter { get; set; }

        public event EventHandler Tapped;

        internal void SendTapped(View sender) => Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
    }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) => Parameter = parameter;

        public object Parameter { get; }
    }

    // Fills a layout's children from its items through its template.
    public static class BindableLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = new BindableProperty("ItemsSource", typeof(BindableLayout));

        public static IEnumerable GetItemsSource(BindableObject b) => b.GetAttached<IEnumerable>("BindableLayout.ItemsSource");

        public static void SetItemsSource(BindableObject b, IEnumerable value)
        {
            b.Attached["BindableLayout.ItemsSource"] = value;
            Realize((Layout<View>)b);
        }

        public static DataTemplate GetItemTemplate(BindableObject b) => b.GetAttached<DataTemplate>("BindableLayout.ItemTemplate");

        public static void SetItemTemplate(BindableObject b, DataTemplate value)
        {
            b.Attached["BindableLayout.ItemTemplate"] = value;
            Realize((Layout<View>)b);
        }

        /// <summary>
        /// Clears and recreates all children on each set, with no tracking of later collection
        /// changes, which Xamarin.Forms BindableLayout follows.
        /// </summary>
        static void Realize(Layout<View> layout)
        {
            var items = GetItemsSource(layout);
            var template = GetItemTemplate(layout);
            layout.Children.Clear();
            if (items == null || template == null)
                return;
            foreach (var item in items)
            {
                var view = (View)template.CreateContent();
                view.BindingContext = item;
                layout.Children.Add(view);
            }
        }
    }

    public static class VisualStateManager
    {
        /// <summary>
        /// Groups are only stored; nothing here moves an element into a state, as
        /// VisualStateManager.GoToState does in Xamarin.Forms.
        /// </summary>
        public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement visualElement) =>
            visualElement.GetAttached<VisualStateGroupList>("VisualStateGroups")
            ?? (VisualStateGroupList)(visualElement.Attached["VisualStateGroups"] = new VisualStateGroupList());

        public static void SetVisualStateGroups(VisualElement visualElement, VisualStateGroupList value) =>
            visualElement.Attached["VisualStateGroups"] = value;
    }

    public class VisualStateGroupList : List<VisualStateGroup>
    {
    }

    [ContentProperty("States")]
    public sealed class VisualStateGroup
    {
        public IList<VisualState> States { get; } = new List<VisualState>();
    }

    public sealed class VisualState
    {
        public IList<Setter> Setters { get; } = new List<Setter>();
    }
}
