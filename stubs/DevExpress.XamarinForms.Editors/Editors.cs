// Stand-in for DevExpress.XamarinForms.Editors: the editors that the pages use, as plain values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/editors", "DevExpress.XamarinForms.Editors")]

namespace DevExpress.XamarinForms.Editors
{
    public abstract class EditBase : View
    {
        public string LabelText { get; set; }
        public string ErrorText { get; set; }
        public bool HasError { get; set; }
        public bool IsLabelFloating { get; set; } = true;
        public double TextFontSize { get; set; }
        public ImageSource ClearIcon { get; set; }
    }

    public abstract class TextEditBase : EditBase
    {
        public string Text { get; set; }
        public Keyboard Keyboard { get; set; }
    }

    public class TextEdit : TextEditBase
    {
    }

    public class PasswordEdit : TextEditBase
    {
    }

    public class MultilineEdit : TextEditBase
    {
    }

    public class CheckEdit : View
    {
        bool? isChecked = false;

        public string Label { get; set; }
        public double LabelFontSize { get; set; }

        public bool? IsChecked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CheckedChanged;
    }

    // A selection among its items: SelectedValue is the selected item's ValueMember, shown by its DisplayMember.
    public class ComboBoxEdit : EditBase
    {
        List<object> items = new List<object>();
        IEnumerable itemsSource;
        int selectedIndex = -1;

        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                items = value?.Cast<object>().ToList() ?? new List<object>();
                SelectedIndex = -1;
            }
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (selectedIndex == value)
                    return;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object SelectedItem => selectedIndex >= 0 && selectedIndex < items.Count ? items[selectedIndex] : null;

        /// <summary>
        /// This stub only derives SelectedValue from the selected item and cannot be set. The
        /// library's ComboBoxEdit also lets SelectedValue be set to choose an item.
        /// </summary>
        public object SelectedValue => Member(SelectedItem, ValueMember);

        public event EventHandler SelectionChanged;

        internal IEnumerable<string> Choices => items.Select(item => Member(item, DisplayMember)?.ToString());

        static object Member(object item, string member) =>
            item == null || member == null ? item : item.GetType().GetProperty(member).GetValue(item);
    }
}
