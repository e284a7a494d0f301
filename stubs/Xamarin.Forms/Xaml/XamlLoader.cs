// Part of the stand-in for the Xamarin.Forms package (plain objects, no rendering): XAML read at run time into the element tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message)
        {
        }
    }

    public static class XamlLoader
    {
        const string FormsNamespace = "http://xamarin.com/schemas/2014/forms";
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const BindingFlags Shared = BindingFlags.Static | BindingFlags.Public;
        static readonly ConditionalWeakTable<object, Dictionary<string, object>> scopes = new ConditionalWeakTable<object, Dictionary<string, object>>();
        static readonly object Skip = new object();

        public static void Load(object root, string xaml) => new Builder(root, scopes.GetOrCreateValue(root)).Apply(root, XDocument.Parse(xaml, LoadOptions.SetLineInfo).Root);

        public static object FindByName(object root, string name) => scopes.TryGetValue(root, out var scope) && scope.TryGetValue(name, out var found) ? found : null;

        internal static void Set(object target, string name, object value, XElement element)
        {
            var property = Property(target.GetType(), name.Substring(name.LastIndexOf('.') + 1))
                ?? throw new XamlParseException($"{target.GetType().Name} has no property {name}");
            property.SetValue(target, Coerce(value, property.PropertyType, element));
        }

        static PropertyInfo Property(Type type, string name) => Member(type, t => t.GetProperty(name, Declared & ~BindingFlags.NonPublic));

        static T Member<T>(Type type, Func<Type, T> find) where T : class
        {
            for (; type != null; type = type.BaseType)
            {
                var found = find(type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static bool IsX(XNamespace ns) => ns.NamespaceName.StartsWith("http://schemas.microsoft.com/winfx/");

        static string XAttribute(XElement element, string name) => element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && IsX(a.Name.Namespace))?.Value;

        static double Number(string text) => double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);

        static object Coerce(object value, Type type, XElement element)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string text)
            {
                return Convert(text.Trim(), type, element);
            }
            return type == typeof(string) ? value.ToString() : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static object Convert(string text, Type type, XElement element)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, text.Replace('|', ','), true);
            }
            var field = type.GetField(text, Shared);
            if (field != null && type.IsAssignableFrom(field.FieldType))
            {
                return field.GetValue(null);
            }
            var property = type.GetProperty(text, Shared);
            if (property != null && type.IsAssignableFrom(property.PropertyType))
            {
                return property.GetValue(null);
            }
            if (type == typeof(Color))
            {
                return Color.FromHex(text);
            }
            if (type == typeof(Thickness))
            {
                var n = text.Split(',').Select(Number).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(GridLength))
            {
                return text.EndsWith("*") ? new GridLength(text == "*" ? 1 : Number(text.TrimEnd('*')), GridUnitType.Star) : new GridLength(Number(text));
            }
            if (typeof(ImageSource).IsAssignableFrom(type))
            {
                return new FileImageSource { File = text };
            }
            if (type == typeof(Type))
            {
                return ResolveType(text, element);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static Type ResolveType(string name, XElement element)
        {
            var colon = name.IndexOf(':');
            var ns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(name.Substring(0, colon))
                ?? throw new XamlParseException($"No xmlns for {name}");
            return TypeFor(ns, name.Substring(colon + 1));
        }

        static Type TypeFor(XNamespace ns, string name)
        {
            var uri = ns.NamespaceName;
            Type type = null;
            if (uri == FormsNamespace || uri.Length == 0)
            {
                type = typeof(Element).Assembly.GetType("Xamarin.Forms." + name);
            }
            else if (uri.StartsWith("clr-namespace:"))
            {
                var parts = uri.Substring(14).Split(';');
                var full = parts[0] + "." + name;
                var assembly = parts.Skip(1).FirstOrDefault(p => p.StartsWith("assembly="))?.Substring(9);
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(full)).FirstOrDefault(t => t != null)
                    ?? (assembly == null ? null : Assembly.Load(assembly).GetType(full));
            }
            return type ?? throw new XamlParseException($"No type {name} in {uri}");
        }

        static IEnumerable<string> SplitArguments(string text)
        {
            int depth = 0, start = 0;
            for (var i = 0; i <= text.Length; i++)
            {
                if (i == text.Length || text[i] == ',' && depth == 0)
                {
                    var part = text.Substring(start, i - start).Trim();
                    if (part.Length > 0)
                    {
                        yield return part;
                    }
                    start = i + 1;
                }
                else if (text[i] == '{')
                {
                    depth++;
                }
                else if (text[i] == '}')
                {
                    depth--;
                }
            }
        }

        sealed class Builder
        {
            readonly object root;
            readonly Dictionary<string, object> scope;

            public Builder(object root, Dictionary<string, object> scope)
            {
                this.root = root;
                this.scope = scope;
            }

            public void Apply(object target, XElement element)
            {
                var type = target.GetType();
                foreach (var attribute in element.Attributes().OrderBy(a => a.Name.LocalName != "Style"))
                {
                    var name = attribute.Name.LocalName;
                    // This stub skips attribute names with a dot, such as attached properties like
                    // Grid.Row, whereas Xamarin.Forms sets them on the target.
                    if (attribute.IsNamespaceDeclaration || name.IndexOf('.') >= 0)
                    {
                        continue;
                    }
                    if (attribute.Name.Namespace != XNamespace.None)
                    {
                        if (IsX(attribute.Name.Namespace) && name == "Name")
                        {
                            scope[attribute.Value] = target;
                            if (target is Element e && string.IsNullOrEmpty(e.StyleId))
                            {
                                e.StyleId = attribute.Value;
                            }
                        }
                        continue;
                    }
                    try
                    {
                        SetAttribute(target, name, attribute.Value, element);
                    }
                    catch (Exception ex)
                    {
                        throw new XamlParseException($"Line {((IXmlLineInfo)attribute).LineNumber}: {name}=\"{attribute.Value}\": {ex.Message}");
                    }
                }
                var content = type.GetCustomAttribute<ContentPropertyAttribute>()?.Name;
                foreach (var child in element.Elements())
                {
                    var dot = child.Name.LocalName.IndexOf('.');
                    var name = child.Name.LocalName.Substring(dot + 1);
                    if (dot < 0)
                    {
                        Add(target, content, child);
                    }
                    else if (Property(type, name) == null)
                    {
                        // This stub silently drops a property element that names no public
                        // property of the target. Xamarin.Forms instead applies attached
                        // properties given this way and rejects names it cannot assign.
                        continue;
                    }
                    else if (child.HasElements)
                    {
                        foreach (var item in child.Elements())
                        {
                            Add(target, name, item);
                        }
                    }
                    else if (child.Value.Trim().Length > 0)
                    {
                        Set(target, name, child.Value, child);
                    }
                }
                if (content != null && !element.HasElements && element.Value.Trim().Length > 0)
                {
                    Set(target, content, element.Value.Trim(), element);
                }
            }

            void SetAttribute(object target, string name, string text, XElement element)
            {
                var handler = target.GetType().GetEvent(name);
                if (handler != null)
                {
                    var method = Member(root.GetType(), t => t.GetMethod(text, Declared)) ?? throw new XamlParseException($"{root.GetType().Name} has no method {text}");
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, method));
                    return;
                }
                var value = text.StartsWith("{}") ? text.Substring(2) : text.StartsWith("{") ? Markup(text, element) : text;
                if (value != Skip)
                {
                    Set(target, name, value, element);
                }
            }

            void Add(object target, string name, XElement element)
            {
                var item = Create(element);
                var property = name == null ? null : Property(target.GetType(), name);
                if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(item))
                {
                    property.SetValue(target, item);
                }
                else if ((property == null ? target : property.GetValue(target)) is IDictionary dictionary)
                {
                    dictionary[XAttribute(element, "Key") ?? (item as Style)?.TargetType.FullName] = item;
                }
                else if ((property == null ? target : property.GetValue(target)) is IList list)
                {
                    list.Add(item);
                }
                else
                {
                    throw new XamlParseException($"Line {((IXmlLineInfo)element).LineNumber}: {target.GetType().Name} cannot hold {element.Name.LocalName}");
                }
            }

            object Create(XElement element)
            {
                var type = TypeFor(element.Name.Namespace, element.Name.LocalName);
                var item = Activator.CreateInstance(type, true);
                Apply(item, element);
                return item;
            }

            object Markup(string text, XElement element)
            {
                var body = text.Trim();
                body = body.Substring(1, body.Length - 2).Trim();
                var space = body.IndexOf(' ');
                var kind = space < 0 ? body : body.Substring(0, space);
                var named = new Dictionary<string, object>();
                object first = null;
                foreach (var part in SplitArguments(space < 0 ? "" : body.Substring(space + 1)))
                {
                    int equals = part.IndexOf('='), brace = part.IndexOf('{');
                    var isNamed = equals > 0 && (brace < 0 || equals < brace);
                    var raw = (isNamed ? part.Substring(equals + 1) : part).Trim();
                    var value = raw.StartsWith("{") ? Markup(raw, element) : raw;
                    if (isNamed)
                    {
                        named[part.Substring(0, equals).Trim()] = value;
                    }
                    else
                    {
                        first ??= value;
                    }
                }
                object Argument(string name) => named.TryGetValue(name, out var value) ? value : first;
                // This stub understands only StaticResource, Static and Binding. Any other
                // extension, including DynamicResource, x:Reference and x:Null, ends in the
                // exception below, though Xamarin.Forms handles them.
                switch (kind.Substring(kind.IndexOf(':') + 1))
                {
                    case "StaticResource":
                        var key = (string)Argument("Key");
                        // This stub searches only the root, when it is an Application, and
                        // Application.Current. Xamarin.Forms also walks the Resources of each
                        // enclosing element.
                        foreach (var resources in new[] { (root as Application)?.Resources, Application.Current?.Resources })
                        {
                            if (resources != null && resources.TryGetValue(key, out var found))
                            {
                                return found;
                            }
                        }
                        throw new XamlParseException($"No resource {key}");
                    case "Static":
                        var member = (string)Argument("Member");
                        var dot = member.LastIndexOf('.');
                        var owner = ResolveType(member.Substring(0, dot), element);
                        var name = member.Substring(dot + 1);
                        var property = owner.GetProperty(name, Shared);
                        var field = owner.GetField(name, Shared);
                        return property != null ? property.GetValue(null) : field != null ? field.GetValue(null) : throw new XamlParseException($"No static {member}");
                    case "Binding":
                        // This stub reads the path once while loading and copies the result into
                        // the property, and with no source the attribute is left unset.
                        // Xamarin.Forms instead attaches a Binding that follows later
                        // BindingContext and property changes.
                        var source = named.TryGetValue("Source", out var given) ? given : (root as Element)?.BindingContext;
                        if (source == null)
                        {
                            return Skip;
                        }
                        foreach (var step in ((string)Argument("Path") ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            source = source?.GetType().GetProperty(step)?.GetValue(source);
                        }
                        return source;
                }
                throw new XamlParseException($"Unknown markup {text}");
            }
        }
    }
}
