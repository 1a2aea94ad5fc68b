// Stand-in for Xamarin.Forms: Element (parent/children, name scope, resources, dynamic resources), ResourceDictionary,
// NameScope and DynamicResource.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public partial class Element : BindableObject
    {
        Element parent;

        public Element Parent
        {
            get { return parent; }
            set
            {
                if (parent == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(Parent));
                parent = value;
                SetInheritedBindingContext(value?.BindingContext);
                ResolveDynamicResourcesDeep();
                OnParentSet();
                OnPropertyChanged(nameof(Parent));
            }
        }

        public string StyleId { get; set; }

        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        // Children that inherit the BindingContext and resources without being shown (gesture recognizers, spans ...).
        internal virtual IEnumerable<Element> ContextChildren => LogicalChildren;

        internal virtual ResourceDictionary LocalResources => null;

        protected virtual void OnParentSet()
        {
        }

        internal override void PropagateBindingContext()
        {
            var context = BindingContext;
            foreach (var child in ContextChildren.ToList())
            {
                child?.SetInheritedBindingContext(context);
            }
        }

        // propertyChanged callback of a content-like property: the old child leaves, the new one gets the owner as parent.
        internal static void ReparentChild(BindableObject owner, object oldChild, object newChild)
        {
            if (oldChild is Element oldElement && oldElement.Parent == owner)
            {
                oldElement.Parent = null;
            }
            if (newChild is Element newElement)
            {
                newElement.Parent = (Element)owner;
            }
        }

        /// <summary>
        /// Keeps walking to outer name scopes when the nearest one lacks the name, and gives null
        /// when no scope is found; Xamarin.Forms looks only in the nearest name scope and throws
        /// InvalidOperationException when the element is in none.
        /// </summary>
        public object FindByName(string name)
        {
            for (var element = this; element != null; element = element.Parent)
            {
                var found = NameScope.GetNameScope(element)?.FindByName(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public bool TryGetResource(string key, out object value)
        {
            for (var element = this; element != null; element = element.Parent)
            {
                var resources = element.LocalResources;
                if (resources != null && resources.TryGetValue(key, out value))
                {
                    return true;
                }
            }
            var app = Application.Current;
            if (app != null && app.Resources.TryGetValue(key, out value))
            {
                return true;
            }
            value = null;
            return false;
        }

        public void SetDynamicResource(BindableProperty property, string key) => SetDynamicResourceCore(property, key, false);

        internal void SetDynamicResourceCore(BindableProperty property, string key, bool fromStyle)
        {
            var slot = GetSlot(property, true);
            if (fromStyle && ((slot.IsSet && !slot.FromStyle) || slot.Binding != null || (slot.DynamicKey != null && !slot.DynamicFromStyle)))
            {
                return;
            }
            slot.DynamicKey = key;
            slot.DynamicFromStyle = fromStyle;
            ApplyDynamicResource(property, slot);
        }

        void ApplyDynamicResource(BindableProperty property, Slot slot)
        {
            if (TryGetResource(slot.DynamicKey, out var value))
            {
                SetValueCore(property, value, slot.DynamicFromStyle ? Origin.Style : Origin.Dynamic);
            }
        }

        internal void ResolveDynamicResourcesDeep()
        {
            foreach (var pair in Slots)
            {
                if (pair.Value.DynamicKey != null)
                {
                    ApplyDynamicResource(pair.Key, pair.Value);
                }
            }
            foreach (var child in ContextChildren.ToList())
            {
                child?.ResolveDynamicResourcesDeep();
            }
        }
    }

    // A list whose Add/Remove tell the owner, so children get their Parent set and triggers get attached.
    internal sealed class OwnedCollection<T> : Collection<T>
    {
        readonly Action<T> added;
        readonly Action<T> removed;

        public OwnedCollection(Action<T> added, Action<T> removed)
        {
            this.added = added;
            this.removed = removed;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            added?.Invoke(item);
        }

        protected override void SetItem(int index, T item)
        {
            var old = this[index];
            base.SetItem(index, item);
            removed?.Invoke(old);
            added?.Invoke(item);
        }

        protected override void RemoveItem(int index)
        {
            var old = this[index];
            base.RemoveItem(index);
            removed?.Invoke(old);
        }

        protected override void ClearItems()
        {
            var old = this.ToList();
            base.ClearItems();
            old.ForEach(item => removed?.Invoke(item));
        }
    }

    // Keys looked up here first, then in the merged dictionaries (the last merged first).
    public partial class ResourceDictionary : Dictionary<string, object>, IDictionary<string, object>
    {
        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();

        public new object this[string key]
        {
            get { return TryGetValue(key, out var value) ? value : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary."); }
            set { base[key] = value; }
        }

        public void Add(Style style) => base[style.TargetType.FullName] = style;

        public new bool ContainsKey(string key) => TryGetValue(key, out _);

        public new bool TryGetValue(string key, out object value)
        {
            if (key != null && base.TryGetValue(key, out value))
            {
                return true;
            }
            foreach (var merged in MergedDictionaries.Reverse())
            {
                if (merged.TryGetValue(key, out value))
                {
                    return true;
                }
            }
            value = null;
            return false;
        }
    }

    public static partial class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
    }
}

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
    }

    public partial class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);

        readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public object FindByName(string name) => name != null && names.TryGetValue(name, out var found) ? found : null;

        /// <summary>
        /// A name registered twice replaces the first entry here, while Xamarin.Forms throws
        /// ArgumentException for a name already in the scope.
        /// </summary>
        public void RegisterName(string name, object scopedElement) => names[name] = scopedElement;

        public void UnregisterName(string name) => names.Remove(name);

        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);

        public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);
    }

    public partial class DynamicResource
    {
        public DynamicResource(string key) => Key = key;

        public string Key { get; }
    }
}
