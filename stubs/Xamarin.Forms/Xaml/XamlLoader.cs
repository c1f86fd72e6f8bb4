// Stand-in for Xamarin.Forms.Xaml: loads a page's XAML onto it at run time (what the real package's compiled XAML does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) => XamlCompilationOptions = xamlCompilationOptions;

        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
    }

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            var loader = new XamlLoader(view, new List<object>());
            if (view is BindableObject bindable)
                NameScope.SetNameScope(bindable, loader.Scope);
            loader.Fill(view, XDocument.Parse(xaml).Root);
            loader.Finish();
            return view;
        }
    }

    sealed class XamlLoader
    {
        const string X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly Dictionary<Assembly, Assembly[]> assemblies = new Dictionary<Assembly, Assembly[]>();
        internal readonly INameScope Scope = new NameScope();
        readonly object root;
        readonly List<object> ancestors;
        readonly List<Action> deferred = new List<Action>();

        internal XamlLoader(object root, List<object> ancestors)
        {
            this.root = root;
            this.ancestors = ancestors;
        }

        internal void Finish() => deferred.ForEach(action => action());

        // A data template's content, made on demand with a name scope of its own; its events go to the page.
        object LoadTemplate(XElement element)
        {
            var content = Create(element);
            NameScope.SetNameScope((BindableObject)content, Scope);
            Finish();
            return content;
        }

        object Create(XElement element)
        {
            var type = ResolveType(element.Name);
            if (type == typeof(DataTemplate))
            {
                var content = element.Elements().Single();
                var snapshot = ancestors.ToList();
                return new DataTemplate(() => new XamlLoader(root, snapshot).LoadTemplate(content));
            }
            var arguments = element.Element(XName.Get("Arguments", X));
            var value = arguments == null
                ? Activator.CreateInstance(type)
                : Activator.CreateInstance(type, arguments.Elements().Select(Create).ToArray());
            Fill(value, element);
            return value;
        }

        internal void Fill(object target, XElement element)
        {
            ancestors.Add(target);
            var name = element.Attribute(XName.Get("Name", X))?.Value;
            if (name != null)
            {
                Scope.RegisterName(name, target);
                if (target is Element named && named.StyleId == null)
                    named.StyleId = name;
            }
            foreach (var attribute in element.Attributes())
                if (!attribute.IsNamespaceDeclaration && attribute.Name.NamespaceName != X)
                    SetAttribute(target, element, attribute.Name.LocalName, attribute.Value);
            foreach (var child in element.Elements().Where(x => x.Name.NamespaceName != X))
            {
                if (child.Name.LocalName.Contains("."))
                    SetPropertyElement(target, child);
                else
                    AddContent(target, child, Create(child));
            }
            ancestors.RemoveAt(ancestors.Count - 1);
        }

        void SetAttribute(object target, XElement element, string name, string text)
        {
            var dot = name.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType(element.GetDefaultNamespace() + name.Substring(0, dot));
                var setter = owner.GetMethod("Set" + name.Substring(dot + 1));
                var attachedType = setter.GetParameters()[1].ParameterType;
                SetValue(target, element, new BindableProperty(name.Substring(dot + 1), owner), attachedType, text,
                    value => setter.Invoke(null, new[] { target, ValueConverter.Convert(value, attachedType) }));
                return;
            }
            var type = target.GetType();
            var eventInfo = type.GetEvent(name);
            if (eventInfo != null)
            {
                var handler = root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new XamlParseException($"No method {text} on {root.GetType().Name} for the event {name}");
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, root, handler));
                return;
            }
            var property = type.GetProperty(name) ?? throw new XamlParseException($"No property {name} on {type.Name}");
            SetValue(target, element, new BindableProperty(name), property.PropertyType, text,
                value => property.SetValue(target, ValueConverter.Convert(value, property.PropertyType)));
        }

        void SetValue(object target, XElement element, BindableProperty property, Type type, string text, Action<object> set)
        {
            // Text starting with "{}" is kept here with the braces included, whereas Xamarin.Forms
            // XAML treats "{}" as an escape and drops it.
            if (text.StartsWith("{") && !text.StartsWith("{}"))
            {
                var parts = text.Trim('{', '}').Trim().Split(new[] { ' ' }, 2);
                var arguments = (parts.Length > 1 ? parts[1] : "").Split(',').Select(x => x.Trim()).Where(x => x != "")
                    .Select((x, i) => x.Contains("=") ? x.Split(new[] { '=' }, 2) : new[] { i.ToString(), x })
                    .ToDictionary(x => x[0].Trim(), x => x[1].Trim());
                string Argument(string key) => arguments.TryGetValue(key, out var value) ? value : null;
                switch (parts[0])
                {
                    // Only Path, or the first positional argument, is used. Mode, Converter,
                    // StringFormat and Source, which Xamarin.Forms honors, are ignored in this
                    // stub.
                    case "Binding":
                        ((BindableObject)target).SetBinding(property, new Binding(Argument("Path") ?? Argument("0")));
                        return;
                    case "StaticResource":
                        set(FindResource(Argument("Key") ?? Argument("0")));
                        return;
                    case "OnPlatform":
                        text = Argument(Device.RuntimePlatform) ?? Argument("Default");
                        break;
                    case "OnIdiom":
                        // Always takes the Phone value, or Default. Xamarin.Forms instead picks
                        // the value for the running device's idiom, such as Tablet or Desktop.
                        text = Argument("Phone") ?? Argument("Default");
                        break;
                    // Any other extension, such as DynamicResource, x:Static or x:Reference,
                    // throws in this stub, whereas Xamarin.Forms supports them.
                    default:
                        throw new XamlParseException("Unknown markup extension " + parts[0]);
                }
                if (text == null)
                    return;
            }
            if (type == typeof(Type))
                set(ResolveType(TypeName(element, text)));
            else if (typeof(Element).IsAssignableFrom(type))
                deferred.Add(() => set(Scope.FindByName(text)));
            else
                set(text);
        }

        void SetPropertyElement(object target, XElement element)
        {
            var local = element.Name.LocalName;
            var dot = local.IndexOf('.');
            var owner = ResolveType(element.Name.Namespace + local.Substring(0, dot));
            var name = local.Substring(dot + 1);
            var values = element.Elements().Select(Create).ToList();
            Type type;
            Func<object> get;
            Action<object> set = null;
            if (owner.IsInstanceOfType(target))
            {
                var property = target.GetType().GetProperty(name) ?? throw new XamlParseException($"No property {name} on {target.GetType().Name}");
                type = property.PropertyType;
                get = () => property.GetValue(target);
                if (property.CanWrite)
                    set = value => property.SetValue(target, value);
            }
            else
            {
                var setter = owner.GetMethod("Set" + name);
                var getter = owner.GetMethod("Get" + name);
                type = setter.GetParameters()[1].ParameterType;
                get = () => getter.Invoke(null, new[] { target });
                set = value => setter.Invoke(null, new[] { target, value });
            }
            if (values.Count == 1 && set != null && type.IsInstanceOfType(values[0]))
                set(values[0]);
            else
                foreach (var value in values)
                    ((IList)get()).Add(value);
        }

        void AddContent(object target, XElement element, object value)
        {
            if (target is ResourceDictionary resources)
            {
                resources.Add(element.Attribute(XName.Get("Key", X)).Value, value);
                return;
            }
            var contentName = target.GetType().GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;
            if (contentName == null)
            {
                ((IList)target).Add(value);
                return;
            }
            var content = target.GetType().GetProperty(contentName);
            if (content.CanWrite && content.PropertyType.IsInstanceOfType(value))
                content.SetValue(target, value);
            else
                ((IList)content.GetValue(target)).Add(value);
        }

        // {StaticResource}: up the objects being loaded, then the application's resources.
        object FindResource(string key)
        {
            foreach (var item in ancestors.AsEnumerable().Reverse())
                if (item is VisualElement element && element.Resources.TryGetValue(key, out var value))
                    return value;
                else if (item is Application application && application.Resources.TryGetValue(key, out value))
                    return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var found))
                return found;
            throw new XamlParseException("No resource " + key);
        }

        static XName TypeName(XElement element, string text)
        {
            var colon = text.IndexOf(':');
            return colon < 0 ? element.GetDefaultNamespace() + text : element.GetNamespaceOfPrefix(text.Substring(0, colon)) + text.Substring(colon + 1);
        }

        Type ResolveType(XName name)
        {
            var xmlns = name.NamespaceName;
            if (xmlns.StartsWith("clr-namespace:"))
            {
                var parts = xmlns.Substring("clr-namespace:".Length).Split(';');
                var assembly = parts.Length > 1 ? Assembly.Load(parts[1].Substring(parts[1].IndexOf('=') + 1)) : root.GetType().Assembly;
                return assembly.GetType(parts[0] + "." + name.LocalName, true);
            }
            foreach (var assembly in Assemblies())
                foreach (var definition in assembly.GetCustomAttributes<XmlnsDefinitionAttribute>())
                    if (definition.XmlNamespace == xmlns && assembly.GetType(definition.ClrNamespace + "." + name.LocalName) is Type type)
                        return type;
            throw new XamlParseException("No type " + name);
        }

        Assembly[] Assemblies()
        {
            var app = root.GetType().Assembly;
            lock (assemblies)
            {
                if (!assemblies.TryGetValue(app, out var found))
                    assemblies[app] = found = new[] { app }.Concat(app.GetReferencedAssemblies().Select(Assembly.Load)).ToArray();
                return found;
            }
        }
    }
}
