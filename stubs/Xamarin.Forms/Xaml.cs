// Stand-in for Xamarin.Forms.Xaml: the attributes the app's pages carry, and the loader that the generated
// InitializeComponent() calls to build a page from its embedded .xaml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute(string filePath) { }
    }

    public static class Extensions
    {
        /// <summary>
        /// The string names an embedded resource of the element's assembly; the Xamarin.Forms
        /// overload that takes a string parses it as XAML text instead.
        /// </summary>
        public static void LoadFromXaml(this Element view, string file)
        {
            using var stream = view.GetType().Assembly.GetManifestResourceStream(file);
            new XamlLoader(file, view).Fill(view, XDocument.Load(stream).Root);
        }
    }

    class XamlLoader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly Dictionary<string, double> NamedSizes = new()
        {
            ["Default"] = 14, ["Micro"] = 10, ["Small"] = 14, ["Medium"] = 17, ["Large"] = 22, ["Caption"] = 12
        };

        readonly string file;
        readonly object root;
        readonly List<object> parents = new();

        public XamlLoader(string file, object root) => (this.file, this.root) = (file, root);

        internal void Fill(object target, XElement xml)
        {
            parents.Add(target);
            foreach (var attribute in xml.Attributes())
            {
                string name = attribute.Name.LocalName;
                // Attributes starting with Grid. are dropped by the next test, so no view keeps
                // its row or column, unlike in Xamarin.Forms, which sets these attached
                // properties.
                if (attribute.Name.Namespace == X && name == "Name") ((Element)target).Name = attribute.Value;
                else if (!attribute.IsNamespaceDeclaration && attribute.Name.Namespace != X && !name.StartsWith("Grid."))
                    Set(target, name, attribute.Value);
            }
            foreach (var child in xml.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains('.')) SetPropertyElement(target, name.Substring(name.IndexOf('.') + 1), child);
                else AddContent(target, child);
            }
            parents.Remove(target);
        }

        void Set(object target, string name, string value)
        {
            var ev = target.GetType().GetEvent(name);
            if (ev != null)
            {
                ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, root, value));
                return;
            }
            var property = Property(target, name, file);
            // Only a bare path is read from a binding: "{Binding priority}" gives path "priority",
            // while options such as Mode or Converter, which Xamarin.Forms parses, stay inside the
            // path text.
            if (value.StartsWith("{Binding")) ((Element)target).SetBinding(name, value[8..^1].Trim());
            else property.SetValue(target, value.StartsWith("{StaticResource") ? Resource(value[15..^1].Trim()) : Convert(value, property.PropertyType));
        }

        static PropertyInfo Property(object target, string name, string file)
            => target.GetType().GetProperty(name) ?? throw new InvalidOperationException($"{file}: {target.GetType().Name} has no attribute {name}");

        internal static void SetProperty(object target, string name, string value, string file)
        {
            var property = Property(target, name, file);
            property.SetValue(target, Convert(value, property.PropertyType));
        }

        // The element itself, its ancestors, then the application.
        object Resource(string key)
        {
            var holder = parents.AsEnumerable().Reverse().Append(Application.Current).OfType<Element>()
                .FirstOrDefault(e => e.Resources?.ContainsKey(key) == true);
            return holder?.Resources[key] ?? throw new InvalidOperationException($"{file}: no resource {key}");
        }

        void SetPropertyElement(object target, string name, XElement xml)
        {
            var property = Property(target, name, file);
            foreach (var child in xml.Elements())
            {
                // An OnPlatform or OnIdiom child is resolved by Choose, which throws when nothing
                // matches, where Xamarin.Forms falls back to Default.
                if (!property.CanWrite && property.GetValue(target) is IList list) list.Add(Create(child));
                else if (child.Name.LocalName is "OnPlatform" or "OnIdiom") property.SetValue(target, Convert(Choose(child), property.PropertyType));
                else property.SetValue(target, Create(child));
            }
        }

        // OnIdiom's value for the phone's idiom, OnPlatform's for its platform.
        static string Choose(XElement choice) => choice.Name.LocalName == "OnIdiom"
            ? choice.Attribute(Device.Idiom.ToString()).Value
            : choice.Elements().First(on => on.Attribute("Platform").Value.Split(',').Contains(Device.RuntimePlatform)).Attribute("Value").Value;

        void AddContent(object target, XElement xml)
        {
            if (target is ResourceDictionary resources)
            {
                resources[xml.Attribute(X + "Key").Value] = Create(xml);
                return;
            }
            var type = target.GetType();
            var property = type.GetProperty("Children") ?? type.GetProperty("Setters") ?? type.GetProperty("Content") ?? type.GetProperty("View")
                ?? throw new InvalidOperationException($"{file}: {type.Name} holds no {xml.Name.LocalName}");
            if (property.GetValue(target) is IList list) list.Add(Create(xml));
            else property.SetValue(target, Create(xml));
        }

        object Create(XElement xml)
        {
            if (xml.Name.LocalName == "DataTemplate")
            {
                var body = xml.Elements().Single();
                return new DataTemplate(() => Create(body));
            }
            if (xml.Name.LocalName == "Color") return Convert(xml.Value.Trim(), typeof(Color));
            var type = typeof(Element).Assembly.GetType("Xamarin.Forms." + xml.Name.LocalName)
                ?? throw new InvalidOperationException($"{file}: no element {xml.Name.LocalName}");
            var created = Activator.CreateInstance(type);
            Fill(created, xml);
            return created;
        }

        // Static members (White, FillAndExpand), #hex colours, thicknesses, grid lengths, named font sizes,
        // enums, numbers and bools.
        static object Convert(string value, Type type)
        {
            if (type == typeof(string)) return value;
            // Named sizes are fixed numbers here, whatever the platform; Xamarin.Forms asks the
            // platform for them.
            if (type == typeof(double) && NamedSizes.TryGetValue(value, out var size)) return size;
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type == typeof(Color) && value.StartsWith("#")) return Color.FromHex(value);
            var member = type.GetField(value, BindingFlags.Public | BindingFlags.Static)?.GetValue(null)
                ?? type.GetProperty(value, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            if (member != null) return member;
            if (type == typeof(Thickness))
                return Activator.CreateInstance(type, value.Split(',').Select(part => (object)double.Parse(part, CultureInfo.InvariantCulture)).ToArray());
            if (type == typeof(GridLength))
                return value.ToLowerInvariant() == "auto" ? new GridLength(1, GridUnitType.Auto)
                    : value.EndsWith("*") ? new GridLength(value == "*" ? 1 : double.Parse(value[..^1], CultureInfo.InvariantCulture), GridUnitType.Star)
                    : new GridLength(double.Parse(value, CultureInfo.InvariantCulture), GridUnitType.Absolute);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
