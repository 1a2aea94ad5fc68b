// Stand-in for Xamarin.Forms.Xaml: the markup-extension syntax ({Binding ...}, {StaticResource ...}, nested and quoted values),
// the built-in extensions, and the service provider handed to ProvideValue.
using System;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public interface IProvideValueTarget
    {
        object TargetObject { get; }

        object TargetProperty { get; }
    }

    public interface IRootObjectProvider
    {
        object RootObject { get; }
    }

    internal sealed class XamlServiceProvider : IServiceProvider, IProvideValueTarget, IRootObjectProvider
    {
        public XamlServiceProvider(XamlBuilder builder, XElement context, IXmlLineInfo info, object target, object property)
        {
            Builder = builder;
            Context = context;
            Info = info;
            TargetObject = target;
            TargetProperty = property;
        }

        public XamlBuilder Builder { get; }

        public XElement Context { get; }

        public IXmlLineInfo Info { get; }

        public object TargetObject { get; }

        public object TargetProperty { get; }

        public object RootObject => Builder.Root;

        /// <summary>
        /// Only the interfaces this class implements are served. IXamlTypeResolver,
        /// IXmlLineInfoProvider, INameScopeProvider and the other services that Xamarin.Forms hands
        /// to ProvideValue come back null in this stub, so the built-in extensions below reach the
        /// loader through From instead.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        public static XamlServiceProvider From(IServiceProvider serviceProvider)
        {
            return serviceProvider?.GetService(typeof(XamlServiceProvider)) as XamlServiceProvider
                ?? throw new XamlParseException("This markup extension works only inside XAML");
        }
    }

    // Reads "{Prefix:Name positional, Key=Value, Key='quoted', Key={Nested ...}}" and returns the extension's value.
    internal sealed class MarkupParser
    {
        readonly XamlBuilder builder;
        readonly XElement context;
        readonly IXmlLineInfo info;
        readonly object target;
        readonly object targetProperty;
        string text;
        int pos;

        public MarkupParser(XamlBuilder builder, XElement context, IXmlLineInfo info, object target, object targetProperty)
        {
            this.builder = builder;
            this.context = context;
            this.info = info;
            this.target = target;
            this.targetProperty = targetProperty;
        }

        public object Parse(string markup)
        {
            text = markup;
            pos = 0;
            SkipSpace();
            return ParseExtension();
        }

        void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                pos++;
            }
        }

        Exception Bad(string problem)
        {
            return builder.Error(info, "Bad markup extension \"" + text + "\": " + problem);
        }

        object ParseExtension()
        {
            if (pos >= text.Length || text[pos] != '{')
            {
                throw Bad("'{' expected");
            }
            pos++;
            SkipSpace();
            int start = pos;
            while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != ',' && text[pos] != '}')
            {
                pos++;
            }
            object extension = CreateExtension(text.Substring(start, pos - start));
            while (true)
            {
                SkipSpace();
                if (pos >= text.Length)
                {
                    throw Bad("'}' expected");
                }
                if (text[pos] == '}')
                {
                    pos++;
                    break;
                }
                if (text[pos] == ',')
                {
                    pos++;
                    continue;
                }
                string key = ReadKey();
                object value = ReadValue();
                SetArgument(extension, key, value);
            }
            if (!(extension is IMarkupExtension markup))
            {
                throw Bad(extension.GetType().Name + " is not a markup extension");
            }
            return markup.ProvideValue(new XamlServiceProvider(builder, context, info, target, targetProperty));
        }

        string ReadKey()
        {
            int start = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '.' || text[pos] == ':'))
            {
                pos++;
            }
            int end = pos;
            SkipSpace();
            if (end > start && pos < text.Length && text[pos] == '=')
            {
                pos++;
                SkipSpace();
                return text.Substring(start, end - start);
            }
            pos = start;
            return null;
        }

        object ReadValue()
        {
            if (pos < text.Length && text[pos] == '{')
            {
                return ParseExtension();
            }
            var value = new StringBuilder();
            if (pos < text.Length && (text[pos] == '\'' || text[pos] == '"'))
            {
                char quote = text[pos++];
                while (pos < text.Length && text[pos] != quote)
                {
                    if (text[pos] == '\\' && pos + 1 < text.Length && text[pos + 1] == quote)
                    {
                        pos++;
                    }
                    value.Append(text[pos++]);
                }
                if (pos >= text.Length)
                {
                    throw Bad("unterminated quote");
                }
                pos++;
                return value.ToString();
            }
            while (pos < text.Length && text[pos] != ',' && text[pos] != '}')
            {
                if (text[pos] == '\\' && pos + 1 < text.Length && (text[pos + 1] == ',' || text[pos + 1] == '}' || text[pos + 1] == '{'))
                {
                    pos++;
                }
                value.Append(text[pos++]);
            }
            return value.ToString().Trim();
        }

        object CreateExtension(string name)
        {
            int colon = name.IndexOf(':');
            XNamespace xmlns = colon < 0 ? context.GetDefaultNamespace() : context.GetNamespaceOfPrefix(name.Substring(0, colon));
            if (xmlns == null)
            {
                throw Bad("undeclared prefix in " + name);
            }
            string local = name.Substring(colon + 1);
            Type type = XamlTypes.Find(xmlns.NamespaceName, local + "Extension", null, builder.Root.GetType().Assembly) ?? XamlTypes.Find(xmlns.NamespaceName, local, null, builder.Root.GetType().Assembly);
            if (type == null)
            {
                throw builder.Error(info, "Markup extension " + name + " not found in xmlns " + xmlns.NamespaceName);
            }
            return Activator.CreateInstance(type);
        }

        void SetArgument(object extension, string key, object value)
        {
            Type type = extension.GetType();
            if (key == null)
            {
                for (var t = type; t != null && key == null; t = t.BaseType)
                {
                    key = t.GetCustomAttribute<ContentPropertyAttribute>(false)?.Name;
                }
                if (key == null)
                {
                    throw Bad(type.Name + " takes no positional argument");
                }
            }
            var property = type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
            if (property == null || !property.CanWrite)
            {
                throw Bad(type.Name + " has no property " + key);
            }
            value = value is string s ? builder.ConvertString(s, property.PropertyType, context, info) : builder.ConvertValue(value, property.PropertyType, info);
            property.SetValue(extension, value);
        }
    }

    [ContentProperty("Path")]
    public partial class BindingExtension : IMarkupExtension
    {
        public string Path { get; set; } = ".";

        public BindingMode Mode { get; set; } = BindingMode.Default;

        public IValueConverter Converter { get; set; }

        public object ConverterParameter { get; set; }

        public string StringFormat { get; set; }

        public object Source { get; set; }

        /// <summary>
        /// Only Path, Mode, Converter, ConverterParameter, StringFormat and Source can be set here.
        /// Xamarin.Forms' BindingExtension also takes FallbackValue, TargetNullValue and
        /// UpdateSourceEventName, and in this stub those end in a "has no property" parse error.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source);
        }
    }

    [ContentProperty("Key")]
    public partial class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var provider = XamlServiceProvider.From(serviceProvider);
            return provider.Builder.FindResource(Key, provider.TargetObject, provider.Info);
        }
    }

    [ContentProperty("Key")]
    public partial class DynamicResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Internals.DynamicResource(Key);
        }
    }

    [ContentProperty("Name")]
    public partial class ReferenceExtension : IMarkupExtension
    {
        public string Name { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var provider = XamlServiceProvider.From(serviceProvider);
            return provider.Builder.FindName(Name, provider.Info);
        }
    }

    // The value for Android, else Default; the loader converts it to the target property's type.
    public partial class OnPlatformExtension : IMarkupExtension
    {
        public object Default { get; set; }

        public object Android { get; set; }

        public object iOS { get; set; }

        public object UWP { get; set; }

        public object macOS { get; set; }

        /// <summary>
        /// iOS, UWP and macOS are stored but never read, so the result is the same whichever
        /// platform is running. Xamarin.Forms chooses the value by Device.RuntimePlatform.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Android ?? Default;
        }
    }

    [ContentProperty("Member")]
    public partial class StaticExtension : IMarkupExtension
    {
        public string Member { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var provider = XamlServiceProvider.From(serviceProvider);
            // A Member with no dot gives -1 here, and Substring then throws
            // ArgumentOutOfRangeException. Xamarin.Forms reports that x:Static syntax error as a
            // XamlParseException.
            int dot = Member.LastIndexOf('.');
            Type type = provider.Builder.ResolveTypeName(Member.Substring(0, dot), provider.Context, provider.Info);
            string name = Member.Substring(dot + 1);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            var field = type.GetField(name, flags);
            if (field != null)
            {
                return field.GetValue(null);
            }
            var property = type.GetProperty(name, flags);
            if (property != null)
            {
                return property.GetValue(null);
            }
            throw provider.Builder.Error(provider.Info, "x:Static " + Member + " not found");
        }
    }

    [ContentProperty("TypeName")]
    public partial class TypeExtension : IMarkupExtension
    {
        public string TypeName { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var provider = XamlServiceProvider.From(serviceProvider);
            return provider.Builder.ResolveTypeName(TypeName, provider.Context, provider.Info);
        }
    }

    public partial class NullExtension : IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return null;
        }
    }
}
