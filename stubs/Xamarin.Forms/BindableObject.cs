// Stand-in for Xamarin.Forms: bindable objects, bindings, elements and name scopes, as plain values.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;

[assembly: Xamarin.Forms.XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Xamarin.Forms")]

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class XmlnsDefinitionAttribute : Attribute
    {
        public XmlnsDefinitionAttribute(string xmlNamespace, string clrNamespace)
        {
            XmlNamespace = xmlNamespace;
            ClrNamespace = clrNamespace;
        }

        public string XmlNamespace { get; }
        public string ClrNamespace { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) => Name = name;

        public string Name { get; }
    }

    // A property by name; an attached one is set through its owner's static Set<Name> method.
    public sealed class BindableProperty
    {
        internal BindableProperty(string name, Type attachedOwner = null)
        {
            PropertyName = name;
            AttachedOwner = attachedOwner;
        }

        public string PropertyName { get; }
        internal Type AttachedOwner { get; }

        internal static BindableProperty Parse(string name) => new BindableProperty(name);

        /// <summary>
        /// Sets the CLR property of that name by reflection, or calls the owner's static Set method
        /// for an attached property, instead of storing the value per object as Xamarin.Forms does.
        /// </summary>
        internal void SetValue(BindableObject target, object value)
        {
            if (AttachedOwner != null)
            {
                var setter = AttachedOwner.GetMethod("Set" + PropertyName);
                setter.Invoke(null, new[] { target, ValueConverter.Convert(value, setter.GetParameters()[1].ParameterType) });
                return;
            }
            var property = target.GetType().GetProperty(PropertyName);
            property.SetValue(target, ValueConverter.Convert(value, property.PropertyType));
        }
    }

    public abstract class BindingBase
    {
        internal abstract void Apply(BindableObject target, BindableProperty property, object context);
    }

    public sealed class Binding : BindingBase
    {
        public Binding(string path) => Path = path;

        public string Path { get; set; }

        /// <summary>
        /// Reads the path once, each time it is applied, with no INotifyPropertyChanged tracking as
        /// Xamarin.Forms bindings have; a property missing on the path leaves the target unchanged.
        /// </summary>
        internal override void Apply(BindableObject target, BindableProperty property, object context)
        {
            var value = context;
            if (!string.IsNullOrEmpty(Path) && Path != ".")
                foreach (var part in Path.Split('.'))
                {
                    var getter = value?.GetType().GetProperty(part);
                    if (getter == null)
                        return;
                    value = getter.GetValue(value);
                }
            property.SetValue(target, value);
        }
    }

    public abstract class BindableObject
    {
        readonly List<KeyValuePair<BindableProperty, BindingBase>> bindings = new List<KeyValuePair<BindableProperty, BindingBase>>();
        internal readonly Dictionary<string, object> Attached = new Dictionary<string, object>();
        object bindingContext;
        bool hasBindingContext;

        public object BindingContext
        {
            get => hasBindingContext ? bindingContext : InheritedBindingContext;
            set
            {
                bindingContext = value;
                hasBindingContext = true;
                ApplyBindings();
            }
        }

        internal virtual object InheritedBindingContext => null;

        internal virtual IEnumerable<BindableObject> BindingChildren => Enumerable.Empty<BindableObject>();

        /// <summary>
        /// Appends, so a second binding on the same property stays beside the first and both apply
        /// in order, whereas Xamarin.Forms keeps one binding per property and replaces the earlier
        /// one.
        /// </summary>
        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            bindings.Add(new KeyValuePair<BindableProperty, BindingBase>(targetProperty, binding));
            var context = BindingContext;
            if (context != null)
                binding.Apply(this, targetProperty, context);
        }

        internal void ApplyBindings()
        {
            var context = BindingContext;
            if (context != null)
                foreach (var binding in bindings)
                    binding.Value.Apply(this, binding.Key, context);
            foreach (var child in BindingChildren)
                if (!child.hasBindingContext)
                    child.ApplyBindings();
        }

        internal T GetAttached<T>(string key) => Attached.TryGetValue(key, out var value) ? (T)value : default;
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path) =>
            self.SetBinding(targetProperty, new Binding(path));
    }

    public class Element : BindableObject
    {
        Element parent;
        internal readonly List<Element> LogicalChildren = new List<Element>();

        public Element Parent
        {
            get => parent;
            set
            {
                parent = value;
                ApplyBindings();
            }
        }

        public string StyleId { get; set; }

        internal override object InheritedBindingContext => parent?.BindingContext;

        internal override IEnumerable<BindableObject> BindingChildren => LogicalChildren;

        internal void Adopt(Element child)
        {
            if (child == null)
                return;
            LogicalChildren.Add(child);
            child.Parent = this;
        }

        internal void Orphan(Element child)
        {
            if (child == null)
                return;
            LogicalChildren.Remove(child);
            child.Parent = null;
        }

        internal T Replace<T>(T old, T value) where T : Element
        {
            Orphan(old);
            Adopt(value);
            return value;
        }
    }

    // A list whose items become the owner's logical children.
    public class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;

        internal ElementCollection(Element owner) => this.owner = owner;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }

        protected override void RemoveItem(int index)
        {
            owner.Orphan(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                owner.Orphan(item);
            base.ClearItems();
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                var scope = NameScope.GetNameScope(e);
                if (scope != null)
                    return (T)scope.FindByName(name);
            }
            return default;
        }
    }

    // Turns a value written as text (or bound) into the type of the property that takes it.
    static class ValueConverter
    {
        internal static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string text)
            {
                if (type.IsEnum)
                    return Enum.Parse(type, text, true);
                if (type.IsPrimitive || type == typeof(decimal))
                    return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
                const BindingFlags statics = BindingFlags.Public | BindingFlags.Static;
                var field = type.GetField(text, statics);
                if (field != null && field.FieldType == type)
                    return field.GetValue(null);
                var property = type.GetProperty(text, statics);
                if (property != null && property.PropertyType == type)
                    return property.GetValue(null);
                var parse = type.GetMethod("Parse", statics | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
                if (parse != null)
                    return parse.Invoke(null, new object[] { text });
                var cast = type.GetMethod("op_Implicit", statics, null, new[] { typeof(string) }, null);
                if (cast != null)
                    return cast.Invoke(null, new object[] { text });
                if (type.IsAssignableFrom(typeof(List<string>)))
                    return text.Split(',').Select(x => x.Trim()).ToList();
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
    }

    public class NameScope : INameScope
    {
        readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public object FindByName(string name) => names.TryGetValue(name, out var value) ? value : null;

        void INameScope.RegisterName(string name, object scopedElement) => names[name] = scopedElement;

        public static INameScope GetNameScope(BindableObject bindable) => bindable.GetAttached<INameScope>("NameScope");

        public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.Attached["NameScope"] = value;
    }

    // What the phone's platform does for the app: its main thread and its alerts.
    interface IPlatformServices
    {
        void BeginInvokeOnMainThread(Action action);
        void DisplayAlert(string title, string message, string cancel);
    }
}
