// Stand-in for Xamarin.Forms: BindableObject (values, defaults, bindings, inherited BindingContext) and its extensions.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public partial class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object),
            typeof(BindableObject), null, propertyChanged: (b, o, n) => b.BindingContextChangedCore());

        internal enum Origin
        {
            Local,
            Binding,
            Style,
            Trigger,
            Dynamic
        }

        internal sealed class Slot
        {
            public object Value;
            public bool IsSet;
            public bool FromStyle;
            public BindingExpression Binding;
            public string DynamicKey;
            public bool DynamicFromStyle;
        }

        readonly Dictionary<BindableProperty, Slot> slots = new Dictionary<BindableProperty, Slot>();
        internal object InheritedContext;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext { get => GetValue(BindingContextProperty); set => SetValue(BindingContextProperty, value); }

        internal Slot GetSlot(BindableProperty property, bool create)
        {
            if (!slots.TryGetValue(property, out var slot) && create)
            {
                slot = new Slot();
                slot.Value = property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue;
                slots[property] = slot;
            }
            return slot;
        }

        internal IEnumerable<KeyValuePair<BindableProperty, Slot>> Slots => slots.ToList();

        public object GetValue(BindableProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            var slot = GetSlot(property, property.DefaultValueCreator != null);
            if (property == BindingContextProperty && (slot == null || !slot.IsSet))
            {
                return InheritedContext;
            }
            return slot != null ? slot.Value : property.DefaultValue;
        }

        /// <summary>
        /// No read-only check is made here, whereas Xamarin.Forms SetValue throws
        /// InvalidOperationException for a property created as read-only.
        /// </summary>
        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, Origin.Local);

        internal void SetValueCore(BindableProperty property, object value, Origin origin)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            if (value == null)
            {
                if (property.ReturnType.IsValueType && Nullable.GetUnderlyingType(property.ReturnType) == null)
                {
                    // A null for a non-nullable value type becomes the property's default here,
                    // whereas Xamarin.Forms fails the conversion, logs a warning and leaves the
                    // value unchanged.
                    value = property.DefaultValue;
                }
            }
            else if (!property.ReturnType.IsInstanceOfType(value))
            {
                if (!ValueConverters.TryConvertTo(value, property.ReturnType, out var converted))
                {
                    if (origin != Origin.Local)
                    {
                        return;
                    }
                    // A local value of a type that cannot be converted throws here, whereas
                    // Xamarin.Forms logs a warning and ignores the value.
                    throw new ArgumentException($"Value of type {value.GetType().Name} is not of type {property.ReturnType.Name} ({property})");
                }
                value = converted;
            }
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
            {
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            }
            if (property.CoerceValue != null)
            {
                value = property.CoerceValue(this, value);
            }
            var slot = GetSlot(property, true);
            switch (origin)
            {
                case Origin.Style:
                    if ((slot.IsSet && !slot.FromStyle) || slot.Binding != null)
                    {
                        return;
                    }
                    break;
                case Origin.Local:
                    var mode = slot.Binding?.Mode;
                    if (mode == BindingMode.OneWay || mode == BindingMode.OneTime)
                    {
                        RemoveBinding(property);
                    }
                    slot.DynamicKey = null;
                    break;
            }
            var old = GetValue(property);
            slot.IsSet = true;
            slot.FromStyle = origin == Origin.Style;
            if (Equals(old, value))
            {
                slot.Value = value;
                return;
            }
            OnPropertyChanging(property.PropertyName);
            property.PropertyChanging?.Invoke(this, old, value);
            slot.Value = value;
            // As Xamarin.Forms: the binding pushes to its source, then PropertyChanged, then the property's callback.
            if (origin != Origin.Binding && slot.Binding != null)
            {
                slot.Binding.PushToSource();
            }
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, old, value);
        }

        public void ClearValue(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot == null || !slot.IsSet)
            {
                return;
            }
            var old = GetValue(property);
            slot.IsSet = false;
            slot.FromStyle = false;
            slot.DynamicKey = null;
            slot.Value = property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue;
            var now = GetValue(property);
            if (!Equals(old, now))
            {
                OnPropertyChanging(property.PropertyName);
                // The property's PropertyChanging callback is skipped here, and its
                // PropertyChanged callback runs before the PropertyChanged event, whereas
                // Xamarin.Forms invokes both callbacks and runs the changed one after the event.
                property.PropertyChanged?.Invoke(this, old, now);
                OnPropertyChanged(property.PropertyName);
            }
        }

        public bool IsSet(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            return slot != null && slot.IsSet;
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null)
            {
                throw new ArgumentNullException(nameof(targetProperty));
            }
            if (binding == null)
            {
                throw new ArgumentNullException(nameof(binding));
            }
            RemoveBinding(targetProperty);
            // Any BindingBase that is not a Binding fails this cast and throws
            // InvalidCastException, whereas Xamarin.Forms also accepts other binding kinds such as
            // TemplateBinding and MultiBinding.
            var expression = new BindingExpression(this, targetProperty, (Binding)binding);
            var slot = GetSlot(targetProperty, true);
            slot.Binding = expression;
            slot.DynamicKey = null;
            expression.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot?.Binding != null)
            {
                slot.Binding.Unapply();
                slot.Binding = null;
            }
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value) => bindable.SetInheritedBindingContext(value);

        internal void SetInheritedBindingContext(object context)
        {
            var slot = GetSlot(BindingContextProperty, false);
            if (slot?.Binding != null)
            {
                InheritedContext = context;
                slot.Binding.Apply();
                return;
            }
            if (slot != null && slot.IsSet)
            {
                InheritedContext = context;
                return;
            }
            if (ReferenceEquals(InheritedContext, context))
            {
                return;
            }
            InheritedContext = context;
            BindingContextChangedCore();
            OnPropertyChanged(nameof(BindingContext));
        }

        void BindingContextChangedCore()
        {
            foreach (var pair in Slots)
            {
                if (pair.Key != BindingContextProperty && pair.Value.Binding != null && pair.Value.Binding.UsesContext)
                {
                    pair.Value.Binding.Apply();
                }
            }
            PropagateBindingContext();
            OnBindingContextChanged();
        }

        internal virtual void PropagateBindingContext()
        {
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
    }

    public static partial class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, null, stringFormat));
        }
    }
}
