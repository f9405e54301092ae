// Stand-in of the phone: loads a page's XAML into plain control objects, with {StaticResource}
// and {Binding}. What the stand-in types lack (layout, fonts, styles, attached properties) is
// skipped.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] ContentProperties = { "Children", "Items", "Buttons", "Content" };

        /// <summary>
        /// Applies "/Assembly;component/File.xaml", embedded under its file name, to the component.
        /// </summary>
        internal static void Load(object component, Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            using (var stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                Apply(component, XElement.Load(stream), component);
            }
        }

        internal static object Build(XElement element, object root)
        {
            if (element.Name.LocalName == "DataTemplate")
                return new DataTemplate { Xml = element.Elements().First(), Root = root };
            var created = Activator.CreateInstance(Resolve(element.Name));
            Apply(created, element, root);
            return created;
        }

        private static Type Resolve(XName name)
        {
            var ns = name.NamespaceName;
            var spaces = ns.StartsWith("clr-namespace:")
                ? new[] { ns.Substring(14).Split(';')[0] }
                : new[] { "System.Windows.Controls", "System.Windows" };
            var type = spaces.SelectMany(space => AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(space + "." + name.LocalName)))
                .FirstOrDefault(found => found != null);
            if (type == null) throw new InvalidOperationException("Unknown XAML element " + name);
            return type;
        }

        private static void Apply(object target, XElement element, object root)
        {
            var type = target.GetType();
            foreach (var attribute in element.Attributes())
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name" && target is FrameworkElement named) named.Name = attribute.Value;
                // Attached properties (a dotted name), attributes in another namespace and names
                // that match no property are passed over here, while Silverlight's parser applies
                // attached properties and fails on an unknown attribute.
                if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None || name.Contains('.'))
                    continue;
                var hooked = type.GetEvent(name);
                if (hooked != null)
                {
                    var method = root.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    hooked.AddEventHandler(target, Delegate.CreateDelegate(hooked.EventHandlerType, root, method));
                    continue;
                }
                var property = type.GetProperty(name);
                if (property == null) continue;
                var text = attribute.Value;
                if (text.StartsWith("{Binding"))
                    new BindingExpression((FrameworkElement)target, property, text).Update();
                else
                    property.SetValue(target, text.StartsWith("{StaticResource") ? Resource(text) : ConvertText(text, property.PropertyType));
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                var property = dot < 0
                    ? ContentProperties.Select(type.GetProperty).FirstOrDefault(found => found != null)
                    : type.GetProperty(child.Name.LocalName.Substring(dot + 1));
                if (property == null) continue;
                foreach (var item in dot < 0 ? new[] { child } : child.Elements())
                {
                    var value = Build(item, root);
                    var current = property.GetValue(target);
                    if (current is IDictionary dictionary) dictionary[(string)item.Attribute(X + "Key")] = value;
                    else if (current is IList list) list.Add(value);
                    else property.SetValue(target, value);
                }
            }
        }

        /// <summary>
        /// Looks only in the application's resources, while Silverlight first searches the
        /// resources of the element and its parents up the tree.
        /// </summary>
        internal static object Resource(string markup)
        {
            var key = markup.Trim('{', '}', ' ').Substring("StaticResource".Length).Trim();
            return Application.Current.Resources[key];
        }

        private static object ConvertText(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(object)) return text;
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// {Binding Path, Mode=TwoWay, Converter={StaticResource K}, Source={StaticResource K}}: reads
    /// the dotted path from Source, else the DataContext, and follows the owner's PropertyChanged.
    /// </summary>
    internal sealed class BindingExpression
    {
        private readonly FrameworkElement target;
        private readonly string[] path;
        private readonly object source;
        private readonly IValueConverter converter;
        private readonly bool twoWay;
        private INotifyPropertyChanged watched;

        internal BindingExpression(FrameworkElement target, PropertyInfo property, string markup)
        {
            this.target = target;
            Property = property;
            foreach (var part in markup.Substring(8, markup.Length - 9).Split(','))
            {
                var pair = part.Split(new[] { '=' }, 2);
                var key = pair[0].Trim();
                if (pair.Length == 1) path = key.Split('.');
                else if (key == "Path") path = pair[1].Trim().Split('.');
                else if (key == "Mode") twoWay = pair[1].Trim() == "TwoWay";
                else if (key == "Converter") converter = (IValueConverter)Xaml.Resource(pair[1]);
                else if (key == "Source") source = Xaml.Resource(pair[1]);
            }
            target.Bindings.Add(this);
        }

        internal PropertyInfo Property { get; private set; }

        internal bool HasSource
        {
            get { return source != null; }
        }

        private object Owner()
        {
            var owner = source ?? target.DataContext;
            for (int i = 0; owner != null && i < path.Length - 1; i++) owner = Read(owner, path[i]);
            return owner;
        }

        private static object Read(object owner, string name)
        {
            return owner.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(owner);
        }

        /// <summary>
        /// A path part that names no property throws here, because Read gets a null PropertyInfo,
        /// while Silverlight binding leaves the target unset and only reports the error as debug
        /// output.
        /// </summary>
        internal void Update()
        {
            var owner = Owner();
            if (owner == null) return;
            if (owner is INotifyPropertyChanged notifying && notifying != watched)
            {
                if (watched != null) watched.PropertyChanged -= OwnerChanged;
                watched = notifying;
                watched.PropertyChanged += OwnerChanged;
            }
            var value = Read(owner, path[path.Length - 1]);
            if (converter != null) value = converter.Convert(value, Property.PropertyType, null, CultureInfo.CurrentCulture);
            Property.SetValue(target, value);
        }

        /// <summary>
        /// Writes back only when something calls it with the property's name, while Silverlight's
        /// TwoWay binding writes back on its own when the target changes, a TextBox when it loses
        /// focus.
        /// </summary>
        internal void UpdateSource()
        {
            var owner = Owner();
            if (twoWay && owner != null)
                owner.GetType().GetProperty(path[path.Length - 1]).SetValue(owner, Property.GetValue(target));
        }

        private void OwnerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == path[path.Length - 1]) Update();
        }
    }
}
