// Stand-in for Xamarin.Forms.Xaml: LoadFromXaml, which finds the embedded .xaml of a class (by its x:Class)
// and builds it onto the instance, plus the XAML type lookup (xmlns -> CLR namespace) and XamlParseException.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public static partial class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            XElement root = XamlResources.Find(callingType);
            new XamlBuilder(callingType.FullName, view, null, new List<ResourceDictionary>()).BuildRoot(root);
            return view;
        }
    }

    public partial class XamlParseException : Exception
    {
        public XamlParseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The message is passed on unchanged in this stub. Xamarin.Forms prefixes it with the line
        /// and column from xmlInfo when that has line info.
        /// </summary>
        public XamlParseException(string message, IXmlLineInfo xmlInfo, Exception innerException = null)
            : base(message, innerException)
        {
            XmlInfo = xmlInfo;
        }

        public IXmlLineInfo XmlInfo { get; }
    }

    // The .xaml files embedded in an assembly, indexed by x:Class (the first one wins when two share a class).
    internal static class XamlResources
    {
        static readonly Dictionary<Assembly, Dictionary<string, XElement>> byAssembly = new Dictionary<Assembly, Dictionary<string, XElement>>();

        /// <summary>
        /// Finds the XAML by scanning every embedded .xaml in the type's assembly and matching its
        /// x:Class, keeping the first match when two share a class. Xamarin.Forms instead maps the
        /// resource to the type through XamlResourceIdAttribute.
        /// </summary>
        public static XElement Find(Type type)
        {
            lock (byAssembly)
            {
                if (!byAssembly.TryGetValue(type.Assembly, out var map))
                {
                    map = Index(type.Assembly);
                    byAssembly[type.Assembly] = map;
                }
                if (!map.TryGetValue(type.FullName, out var root))
                {
                    throw new XamlParseException("No embedded .xaml with x:Class=\"" + type.FullName + "\" in " + type.Assembly.GetName().Name);
                }
                return root;
            }
        }

        static Dictionary<string, XElement> Index(Assembly assembly)
        {
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(name);
                }
                catch (Exception)
                {
                }
            }
            var map = new Dictionary<string, XElement>();
            foreach (var resource in assembly.GetManifestResourceNames())
            {
                if (!resource.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                XElement root;
                using (Stream stream = assembly.GetManifestResourceStream(resource))
                {
                    try
                    {
                        root = XDocument.Load(stream, LoadOptions.SetLineInfo).Root;
                    }
                    catch (XmlException e)
                    {
                        throw new XamlParseException(resource + ": " + e.Message, null, e);
                    }
                }
                string className = (string)root.Attribute(XamlTypes.X + "Class");
                if (className != null && !map.ContainsKey(className))
                {
                    map[className] = root;
                }
            }
            return map;
        }
    }

    // Maps an XML namespace and a local name to a CLR type found in the loaded assemblies.
    internal static class XamlTypes
    {
        public static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string FormsXmlns = "http://xamarin.com/schemas/2014/forms";
        const string ToolkitXmlns = "http://xamarin.com/schemas/2020/toolkit";

        static readonly string[] FormsNamespaces =
        {
            "Xamarin.Forms", "Xamarin.Forms.Xaml", "Xamarin.Forms.PlatformConfiguration",
            "Xamarin.Forms.PlatformConfiguration.AndroidSpecific", "Xamarin.Forms.PlatformConfiguration.iOSSpecific"
        };

        static readonly string[] ToolkitNamespaces =
        {
            "Xamarin.CommunityToolkit.UI.Views", "Xamarin.CommunityToolkit.Behaviors", "Xamarin.CommunityToolkit.Converters",
            "Xamarin.CommunityToolkit.Extensions", "Xamarin.CommunityToolkit.Effects", "Xamarin.CommunityToolkit.Markup"
        };

        static readonly string[] XNamespaces = { "Xamarin.Forms.Xaml", "System" };

        static readonly ConcurrentDictionary<(AssemblyLoadContext, string), Type> cache = new ConcurrentDictionary<(AssemblyLoadContext, string), Type>();

        // home: the assembly of the page being built; its load context (the app's process on the device) is searched first.
        public static Type Find(string xmlns, string name, Type[] typeArguments, Assembly home)
        {
            string suffix = typeArguments != null && typeArguments.Length > 0 ? "`" + typeArguments.Length : "";
            foreach (var ns in Namespaces(xmlns))
            {
                Type type = FindByFullName(ns + "." + name + suffix, AssemblyLoadContext.GetLoadContext(home));
                if (type != null)
                {
                    return suffix.Length > 0 ? type.MakeGenericType(typeArguments) : type;
                }
            }
            return null;
        }

        static IEnumerable<string> Namespaces(string xmlns)
        {
            if (xmlns == FormsXmlns || string.IsNullOrEmpty(xmlns))
            {
                return FormsNamespaces;
            }
            if (xmlns == ToolkitXmlns)
            {
                return ToolkitNamespaces;
            }
            if (xmlns == X.NamespaceName)
            {
                return XNamespaces;
            }
            if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string[] parts = xmlns.Substring("clr-namespace:".Length).Split(';');
                foreach (var part in parts)
                {
                    if (part.Trim().StartsWith("assembly=", StringComparison.Ordinal))
                    {
                        TryLoad(part.Trim().Substring("assembly=".Length));
                    }
                }
                return new[] { parts[0].Trim() };
            }
            return new string[0];
        }

        static void TryLoad(string assemblyName)
        {
            try
            {
                Assembly.Load(new AssemblyName(assemblyName));
            }
            catch (Exception)
            {
            }
        }

        static Type FindByFullName(string fullName, AssemblyLoadContext context)
        {
            if (cache.TryGetValue((context, fullName), out var type))
            {
                return type;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => AssemblyLoadContext.GetLoadContext(a) == context ? 0 : 1))
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    cache[(context, fullName)] = type;
                    return type;
                }
            }
            return null;
        }
    }
}
