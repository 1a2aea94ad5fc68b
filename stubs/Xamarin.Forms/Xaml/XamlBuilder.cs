// Stand-in for Xamarin.Forms.Xaml: the run-time XAML builder. It creates the elements of a .xaml tree, sets attributes
// (converted values, markup extensions, events, attached properties), property elements, content, resources,
// x:Name and DataTemplates (built afresh for each item).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    internal sealed partial class XamlBuilder
    {
        // A settable thing of an object: CLR property, bindable property, attached setter, or several of them.
        sealed class Member
        {
            public string Name;
            public PropertyInfo Property;
            public BindableProperty Bindable;
            public MethodInfo AttachedSetter;

            public Type Type => Property?.PropertyType ?? Bindable?.ReturnType ?? AttachedSetter.GetParameters()[1].ParameterType;
        }

        sealed class DeferException : Exception
        {
        }

        static readonly object Skip = new object();
        static readonly ConcurrentDictionary<(Type, string), PropertyInfo> properties = new ConcurrentDictionary<(Type, string), PropertyInfo>();
        static readonly ConcurrentDictionary<(Type, string), BindableProperty> bindables = new ConcurrentDictionary<(Type, string), BindableProperty>();
        static readonly string[] FallbackContentProperties = { "Content", "Children", "Setters", "Actions", "Spans", "Items" };

        readonly string className;
        readonly object root;
        readonly XamlBuilder outer;
        readonly List<ResourceDictionary> resources;
        readonly NameScope scope = new NameScope();
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        readonly List<Action> deferred = new List<Action>();
        bool final;

        public XamlBuilder(string className, object root, XamlBuilder outer, List<ResourceDictionary> resources)
        {
            this.className = className;
            this.root = root;
            this.outer = outer;
            this.resources = resources;
        }

        public object Root => root;

        public void BuildRoot(XElement element)
        {
            if (root is BindableObject bindable)
            {
                NameScope.SetNameScope(bindable, scope);
            }
            Populate(root, element);
            RunDeferred();
        }

        object BuildTemplate(XElement content)
        {
            object value = Create(content);
            if (value is BindableObject bindable)
            {
                NameScope.SetNameScope(bindable, scope);
            }
            RunDeferred();
            return value == Skip ? null : value;
        }

        void RunDeferred()
        {
            final = true;
            foreach (var action in deferred)
            {
                action();
            }
            deferred.Clear();
        }

        public Exception Error(IXmlLineInfo info, string message, Exception inner = null)
        {
            string where = info != null && info.HasLineInfo() ? "(" + info.LineNumber + "," + info.LinePosition + ")" : "";
            return new XamlParseException(className + where + ": " + message, info, inner);
        }

        // ---- names and resources ----

        public object FindName(string name, IXmlLineInfo info)
        {
            for (var builder = this; builder != null; builder = builder.outer)
            {
                if (builder.names.TryGetValue(name, out var value))
                {
                    return value;
                }
            }
            if (!final)
            {
                throw new DeferException();
            }
            throw Error(info, "x:Reference \"" + name + "\" names no element");
        }

        void Register(string name, object value)
        {
            // A repeated x:Name is ignored here and the first element keeps the name.
            // Xamarin.Forms' NameScope.RegisterName throws ArgumentException for a name already
            // registered in the scope.
            if (names.ContainsKey(name))
            {
                return;
            }
            names[name] = value;
            scope.RegisterName(name, value);
            // As compiled XAML: the page's x:Name field is set as soon as its element is created, before its properties.
            var field = outer == null ? FindField(root.GetType(), name) : null;
            if (field != null && field.FieldType.IsInstanceOfType(value))
            {
                field.SetValue(root, value);
            }
            if (value is Element element && string.IsNullOrEmpty(element.StyleId))
            {
                element.StyleId = name;
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }

        public object FindResource(string key, object target, IXmlLineInfo info)
        {
            for (int i = resources.Count - 1; i >= 0; i--)
            {
                if (resources[i].TryGetValue(key, out var value))
                {
                    return value;
                }
            }
            object found;
            if (target is Element element && element.TryGetResource(key, out found))
            {
                return found;
            }
            if (root is Element rootElement && rootElement.TryGetResource(key, out found))
            {
                return found;
            }
            var app = Application.Current;
            if (app != null && app.Resources.TryGetValue(key, out found))
            {
                return found;
            }
            throw Error(info, "StaticResource not found for key " + key);
        }

        // ---- types ----

        public Type ResolveTypeName(string text, XElement context, IXmlLineInfo info)
        {
            text = text.Trim();
            int colon = text.IndexOf(':');
            string prefix = colon < 0 ? "" : text.Substring(0, colon);
            XNamespace xmlns = colon < 0 ? context.GetDefaultNamespace() : context.GetNamespaceOfPrefix(prefix);
            if (xmlns == null)
            {
                throw Error(info, "Undeclared xmlns prefix \"" + prefix + "\"");
            }
            Type type = XamlTypes.Find(xmlns.NamespaceName, text.Substring(colon + 1), null, root.GetType().Assembly);
            if (type == null)
            {
                throw Error(info, "Type " + text + " not found in xmlns " + xmlns.NamespaceName);
            }
            return type;
        }

        Type ElementType(XElement element)
        {
            Type[] arguments = null;
            var typeArguments = element.Attribute(XamlTypes.X + "TypeArguments");
            if (typeArguments != null)
            {
                arguments = typeArguments.Value.Split(',').Select(a => ResolveTypeName(a, element, typeArguments)).ToArray();
            }
            Type type = XamlTypes.Find(element.Name.NamespaceName, element.Name.LocalName, arguments, root.GetType().Assembly);
            if (type == null)
            {
                throw Error(element, "Type " + element.Name.LocalName + " not found in xmlns " + element.Name.NamespaceName);
            }
            return type;
        }

        static bool IsPropertyElement(XElement element)
        {
            return element.Name.LocalName.IndexOf('.') > 0;
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            return properties.GetOrAdd((type, name), key =>
            {
                for (var t = key.Item1; t != null; t = t.BaseType)
                {
                    var property = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(p => p.Name == key.Item2 && p.GetIndexParameters().Length == 0);
                    if (property != null)
                    {
                        return property;
                    }
                }
                return null;
            });
        }

        static BindableProperty FindBindable(Type type, string name)
        {
            return bindables.GetOrAdd((type, name), key =>
            {
                for (var t = key.Item1; t != null; t = t.BaseType)
                {
                    var field = t.GetField(key.Item2 + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                    if (field != null && field.GetValue(null) is BindableProperty property)
                    {
                        return property;
                    }
                }
                return null;
            });
        }

        static Member FindMember(Type type, string name)
        {
            var property = FindProperty(type, name);
            var bindable = FindBindable(type, name);
            return property == null && bindable == null ? null : new Member { Name = name, Property = property, Bindable = bindable };
        }

        static Member FindAttached(Type owner, string name)
        {
            var bindable = FindBindable(owner, name);
            var setter = owner.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "Set" + name && m.GetParameters().Length == 2);
            return bindable == null && setter == null ? null : new Member { Name = name, Bindable = bindable, AttachedSetter = setter };
        }

        static string ContentPropertyName(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var attribute = t.GetCustomAttribute<ContentPropertyAttribute>(false);
                if (attribute != null)
                {
                    return attribute.Name;
                }
            }
            // Types without a ContentPropertyAttribute fall back to the first of these names that
            // exists as a public property, so such types accept child elements here. Xamarin.Forms
            // looks only at the attribute and at collection types, and rejects the content
            // otherwise.
            return FallbackContentProperties.FirstOrDefault(n => FindProperty(type, n) != null);
        }

        // ---- elements ----

        object Create(XElement element)
        {
            Type type = ElementType(element);
            if (typeof(DataTemplate).IsAssignableFrom(type))
            {
                var content = element.Elements().FirstOrDefault(e => !IsPropertyElement(e));
                var snapshot = resources.ToList();
                if (content == null)
                {
                    return new DataTemplate();
                }
                return new DataTemplate(() => new XamlBuilder(className, root, this, snapshot.ToList()).BuildTemplate(content));
            }

            object value;
            string text = string.Concat(element.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
            if (!element.HasElements && (type == typeof(string) || type.IsValueType))
            {
                value = text.Length == 0 && type != typeof(string) ? Activator.CreateInstance(type) : ConvertString(text, type, element, element);
                var name = element.Attribute(XamlTypes.X + "Name");
                if (name != null)
                {
                    Register(name.Value, value);
                }
                return value;
            }

            var targetType = element.Attribute("TargetType");
            try
            {
                if (type.GetConstructor(Type.EmptyTypes) == null && targetType != null && type.GetConstructor(new[] { typeof(Type) }) != null)
                {
                    value = Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DoNotWrapExceptions, null,
                        new object[] { ResolveTypeName(targetType.Value, element, targetType) }, null);
                }
                else
                {
                    value = Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
            catch (MissingMethodException e)
            {
                throw Error(element, "Type " + type.FullName + " has no usable constructor", e);
            }
            Populate(value, element);
            // A Setter whose Property did not resolve is left out of its style without error here,
            // because FindBindable gives null for an unknown name. Xamarin.Forms fails with a
            // XamlParseException when it cannot resolve a setter's property.
            if (value is Setter setter && setter.Property == null)
            {
                return Skip;
            }
            if (!element.HasElements && text.Length > 0)
            {
                string content = ContentPropertyName(type);
                var member = content == null ? null : FindMember(type, content);
                if (member == null)
                {
                    throw Error(element, "Type " + type.Name + " cannot hold text");
                }
                SetMember(value, member, text, element, element);
            }
            return value;
        }

        void Populate(object target, XElement element)
        {
            int depth = resources.Count;
            if (target is ResourceDictionary dictionary)
            {
                resources.Add(dictionary);
            }
            var name = element.Attribute(XamlTypes.X + "Name");
            if (name != null)
            {
                Register(name.Value, target);
            }

            var children = element.Elements().ToList();
            foreach (var child in children)
            {
                if (IsPropertyElement(child) && child.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal))
                {
                    ApplyPropertyElement(target, child);
                }
            }
            foreach (var attribute in element.Attributes().OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1))
            {
                ApplyAttribute(target, attribute, element);
            }
            int contentCount = children.Count(c => !IsPropertyElement(c));
            foreach (var child in children)
            {
                if (!IsPropertyElement(child))
                {
                    object item = Create(child);
                    if (item != Skip)
                    {
                        AddContent(target, child, item, contentCount);
                    }
                }
                else if (!child.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal))
                {
                    ApplyPropertyElement(target, child);
                }
            }
            resources.RemoveRange(depth, resources.Count - depth);
        }

        void AddContent(object target, XElement child, object item, int count)
        {
            if (target is ResourceDictionary dictionary)
            {
                AddResource(dictionary, child, item);
                return;
            }
            string content = ContentPropertyName(target.GetType());
            var member = content == null ? null : FindMember(target.GetType(), content);
            if (member != null)
            {
                SetOrAdd(target, member, item, count > 1, child);
            }
            else if (!AddToCollection(target, item))
            {
                throw Error(child, "Type " + target.GetType().Name + " has no content property for " + child.Name.LocalName);
            }
        }

        void AddResource(ResourceDictionary dictionary, XElement child, object item)
        {
            string key = (string)child.Attribute(XamlTypes.X + "Key");
            if (key != null)
            {
                dictionary[key] = item;
            }
            else if (item is Style style)
            {
                dictionary.Add(style);
            }
            else if (item is ResourceDictionary merged)
            {
                dictionary.MergedDictionaries.Add(merged);
            }
            else
            {
                throw Error(child, "Resource " + child.Name.LocalName + " has no x:Key");
            }
        }

        void ApplyPropertyElement(object target, XElement element)
        {
            string localName = element.Name.LocalName;
            int dot = localName.LastIndexOf('.');
            Type owner = XamlTypes.Find(element.Name.NamespaceName, localName.Substring(0, dot), null, root.GetType().Assembly);
            if (owner == null)
            {
                throw Error(element, "Type " + localName.Substring(0, dot) + " not found in xmlns " + element.Name.NamespaceName);
            }
            string propertyName = localName.Substring(dot + 1);
            var member = (owner.IsInstanceOfType(target) ? FindMember(target.GetType(), propertyName) : null) ?? FindAttached(owner, propertyName);
            if (member == null)
            {
                // A property element naming no property of the target, and no attached property of
                // its owner, is dropped silently here. Xamarin.Forms reports a property it cannot
                // find or assign as a XamlParseException.
                return;
            }
            var children = element.Elements().ToList();
            if (children.Count == 0)
            {
                string text = element.Value.Trim();
                if (text.Length > 0)
                {
                    SetMember(target, member, text, element, element);
                }
                return;
            }
            if (typeof(ResourceDictionary).IsAssignableFrom(member.Type)
                && !(children.Count == 1 && typeof(ResourceDictionary).IsAssignableFrom(ElementType(children[0]))))
            {
                var dictionary = (ResourceDictionary)CurrentValue(target, member);
                if (dictionary == null)
                {
                    dictionary = new ResourceDictionary();
                    SetMember(target, member, dictionary, element, element);
                }
                resources.Add(dictionary);
                foreach (var child in children)
                {
                    object item = Create(child);
                    if (item != Skip)
                    {
                        AddResource(dictionary, child, item);
                    }
                }
                return;
            }
            foreach (var child in children)
            {
                object item = Create(child);
                if (item != Skip)
                {
                    SetOrAdd(target, member, item, children.Count > 1, child);
                }
            }
            if (member.Type == typeof(ResourceDictionary) && CurrentValue(target, member) is ResourceDictionary set)
            {
                resources.Add(set);
            }
        }

        void SetOrAdd(object target, Member member, object item, bool several, IXmlLineInfo info)
        {
            if (!several && (item == null || member.Type.IsInstanceOfType(item) || !IsCollection(member.Type)))
            {
                ApplyValue(target, member, item, info);
                return;
            }
            object collection = CurrentValue(target, member);
            if (collection == null && member.Property != null && member.Property.CanWrite && !member.Type.IsAbstract && !member.Type.IsInterface)
            {
                collection = Activator.CreateInstance(member.Type);
                member.Property.SetValue(target, collection);
            }
            if (collection == null || !AddToCollection(collection, item))
            {
                throw Error(info, "Cannot add " + item?.GetType().Name + " to " + member.Name);
            }
        }

        static bool IsCollection(Type type)
        {
            return type != typeof(string) && (typeof(IEnumerable).IsAssignableFrom(type));
        }

        static object CurrentValue(object target, Member member)
        {
            if (member.Property != null && member.Property.CanRead)
            {
                return member.Property.GetValue(target);
            }
            if (member.Bindable != null && target is BindableObject bindable)
            {
                return bindable.GetValue(member.Bindable);
            }
            return null;
        }

        static bool AddToCollection(object collection, object item)
        {
            if (collection is IList list)
            {
                list.Add(item);
                return true;
            }
            foreach (var face in collection.GetType().GetInterfaces())
            {
                if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(ICollection<>)
                    && (item == null || face.GetGenericArguments()[0].IsInstanceOfType(item)))
                {
                    face.GetMethod("Add").Invoke(collection, BindingFlags.DoNotWrapExceptions, null, new[] { item }, null);
                    return true;
                }
            }
            return false;
        }

        // ---- attributes ----

        void ApplyAttribute(object target, XAttribute attribute, XElement element)
        {
            if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace == XamlTypes.X)
            {
                return;
            }
            string name = attribute.Name.LocalName;
            Member member;
            int dot = name.LastIndexOf('.');
            if (dot > 0)
            {
                string ownerName = name.Substring(0, dot);
                XNamespace xmlns = attribute.Name.Namespace == XNamespace.None ? element.GetDefaultNamespace() : attribute.Name.Namespace;
                Type owner = XamlTypes.Find(xmlns.NamespaceName, ownerName, null, root.GetType().Assembly);
                if (owner == null)
                {
                    // An attribute whose owner type is not found is ignored here, and so is one
                    // whose owner lacks the named property. Xamarin.Forms raises a
                    // XamlParseException for a property it cannot resolve.
                    return;
                }
                string propertyName = name.Substring(dot + 1);
                member = (owner.IsInstanceOfType(target) ? FindMember(target.GetType(), propertyName) : null) ?? FindAttached(owner, propertyName);
            }
            else
            {
                member = FindMember(target.GetType(), name);
                if (member == null)
                {
                    var eventInfo = target.GetType().GetEvent(name);
                    if (eventInfo != null)
                    {
                        WireEvent(target, eventInfo, attribute.Value.Trim(), attribute);
                    }
                    // A name that matches neither a property nor an event of the target is dropped
                    // here. A misspelt attribute therefore loads without complaint, where
                    // Xamarin.Forms would stop with a XamlParseException.
                    return;
                }
                if (name == "TargetType" && (member.Property == null || !member.Property.CanWrite))
                {
                    return;
                }
            }
            if (member == null)
            {
                return;
            }
            string text = attribute.Value;
            if (text.StartsWith("{}", StringComparison.Ordinal))
            {
                SetMember(target, member, text.Substring(2), element, attribute);
            }
            else if (text.StartsWith("{", StringComparison.Ordinal))
            {
                ApplyMarkup(target, member, text, element, attribute);
            }
            else
            {
                SetMember(target, member, text, element, attribute);
            }
        }

        void ApplyMarkup(object target, Member member, string text, XElement element, IXmlLineInfo info)
        {
            object value;
            try
            {
                value = new MarkupParser(this, element, info, target, (object)member.Bindable ?? member.Property).Parse(text);
            }
            catch (DeferException)
            {
                deferred.Add(() => ApplyMarkup(target, member, text, element, info));
                return;
            }
            ApplyValue(target, member, value, info);
        }

        void WireEvent(object target, EventInfo eventInfo, string handlerName, IXmlLineInfo info)
        {
            for (var type = root.GetType(); type != null; type = type.BaseType)
            {
                var methods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == handlerName);
                foreach (var method in methods)
                {
                    var handler = method.IsStatic
                        ? Delegate.CreateDelegate(eventInfo.EventHandlerType, method, false)
                        : Delegate.CreateDelegate(eventInfo.EventHandlerType, root, method, false);
                    if (handler != null)
                    {
                        eventInfo.AddEventHandler(target, handler);
                        return;
                    }
                }
            }
            throw Error(info, "No method " + handlerName + " with a matching signature for event " + eventInfo.Name + " on " + root.GetType().Name);
        }

        // ---- values ----

        void ApplyValue(object target, Member member, object value, IXmlLineInfo info)
        {
            if (value is BindingBase binding && !typeof(BindingBase).IsAssignableFrom(member.Type))
            {
                if (member.Bindable != null && target is BindableObject bindable)
                {
                    bindable.SetBinding(member.Bindable, binding);
                    return;
                }
                if (!member.Type.IsInstanceOfType(value))
                {
                    throw Error(info, member.Name + " is not a bindable property of " + target.GetType().Name);
                }
            }
            if (value is DynamicResource dynamic && member.Type != typeof(DynamicResource))
            {
                if (member.Bindable != null && target is Element element)
                {
                    element.SetDynamicResource(member.Bindable, dynamic.Key);
                    return;
                }
                if (!member.Type.IsInstanceOfType(value))
                {
                    value = FindResource(dynamic.Key, target, info);
                }
            }
            SetMember(target, member, value, null, info);
        }

        void SetMember(object target, Member member, object value, XElement context, IXmlLineInfo info)
        {
            Type type = member.Type;
            if (member.Name == "Value" && value is string && FindProperty(target.GetType(), "Property")?.GetValue(target) is BindableProperty property)
            {
                type = property.ReturnType;
            }
            value = value is string text && context != null ? ConvertString(text, type, context, info) : ConvertValue(value, type, info);
            if (member.AttachedSetter != null && !(member.Bindable != null && target is BindableObject))
            {
                member.AttachedSetter.Invoke(null, BindingFlags.DoNotWrapExceptions, null, new[] { target, value }, null);
            }
            else if (member.Property != null && member.Property.SetMethod != null && member.Property.SetMethod.IsPublic)
            {
                member.Property.SetValue(target, value, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            else if (member.Bindable != null && target is BindableObject bindable)
            {
                bindable.SetValue(member.Bindable, value);
            }
            else if (value is IEnumerable items && CurrentValue(target, member) is IList list && list != value)
            {
                list.Clear();
                foreach (var item in items)
                {
                    list.Add(item);
                }
            }
            else
            {
                throw Error(info, member.Name + " of " + target.GetType().Name + " cannot be set");
            }
        }

        public object ConvertString(string text, Type type, XElement context, IXmlLineInfo info)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (text.Trim().Length == 0)
                {
                    return null;
                }
                type = underlying;
            }
            if (type == typeof(Type))
            {
                return ResolveTypeName(text, context, info);
            }
            if (type == typeof(BindableProperty))
            {
                return ResolveBindableProperty(text.Trim(), context, info);
            }
            if (ValueConverters.TryConvertFromString(text, type, out var value))
            {
                return value;
            }
            return ConvertValue(text, type, info);
        }

        public object ConvertValue(object value, Type type, IXmlLineInfo info)
        {
            if (value == null)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string text && type != typeof(string) && ValueConverters.TryConvertFromString(text, type, out var converted))
            {
                return converted;
            }
            if (type == typeof(string))
            {
                return value.ToString();
            }
            var cast = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == type
                    && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            try
            {
                if (cast != null)
                {
                    return cast.Invoke(null, new[] { value });
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    return type.IsEnum ? Enum.Parse(type, value.ToString(), true) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
            }
            throw Error(info, "Cannot convert \"" + value + "\" to " + type.Name);
        }

        BindableProperty ResolveBindableProperty(string text, XElement context, IXmlLineInfo info)
        {
            int dot = text.LastIndexOf('.');
            if (dot > 0)
            {
                return FindBindable(ResolveTypeName(text.Substring(0, dot), context, info), text.Substring(dot + 1));
            }
            for (var element = context; element != null; element = element.Parent)
            {
                var targetType = element.Attribute("TargetType");
                if (targetType != null)
                {
                    return FindBindable(ResolveTypeName(targetType.Value, element, targetType), text);
                }
            }
            throw Error(info, "No TargetType to resolve property " + text);
        }
    }
}
