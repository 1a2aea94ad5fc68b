// Stand-in for Xamarin.Forms: Style, Setter and the triggers (Trigger, DataTrigger, EventTrigger, TriggerAction).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [ContentProperty("Setters")]
    public partial class Style
    {
        public Style(Type targetType) => TargetType = targetType;

        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();

        internal void Apply(BindableObject target)
        {
            BasedOn?.Apply(target);
            foreach (var setter in Setters)
            {
                setter.Apply(target, true);
            }
            // Triggers are attached only when the target is a VisualElement, whereas Xamarin.Forms
            // attaches them to any BindableObject.
            if (target is VisualElement element)
            {
                foreach (var trigger in Triggers)
                {
                    trigger.AttachTo(element);
                }
            }
        }

        internal void UnApply(BindableObject target)
        {
            if (target is VisualElement element)
            {
                foreach (var trigger in Triggers)
                {
                    trigger.DetachFrom(element);
                }
            }
            foreach (var setter in Setters)
            {
                setter.UnApply(target);
            }
            BasedOn?.UnApply(target);
        }
    }

    [ContentProperty("Value")]
    public partial class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }

        internal void Apply(BindableObject target, bool fromStyle)
        {
            if (Property == null)
            {
                return;
            }
            if (Value is DynamicResource dynamic)
            {
                (target as Element)?.SetDynamicResourceCore(Property, dynamic.Key, fromStyle);
            }
            else if (Value is BindingBase binding)
            {
                target.SetBinding(Property, binding);
            }
            else
            {
                target.SetValueCore(Property, Value, fromStyle ? BindableObject.Origin.Style : BindableObject.Origin.Trigger);
            }
        }

        internal void UnApply(BindableObject target)
        {
            var slot = Property == null ? null : target.GetSlot(Property, false);
            if (slot == null)
            {
                return;
            }
            if (Value is BindingBase && slot.Binding != null && slot.Binding.Binding == Value)
            {
                target.RemoveBinding(Property);
            }
            if (slot.DynamicFromStyle)
            {
                slot.DynamicKey = null;
                slot.DynamicFromStyle = false;
            }
            if (slot.FromStyle)
            {
                target.ClearValue(Property);
            }
        }
    }

    public abstract partial class TriggerBase : BindableObject
    {
        readonly Dictionary<VisualElement, Action> attached = new Dictionary<VisualElement, Action>();

        protected TriggerBase(Type targetType) => TargetType = targetType;

        public Type TargetType { get; }

        internal void AttachTo(VisualElement element)
        {
            if (!attached.ContainsKey(element))
            {
                attached[element] = Attach(element);
            }
        }

        internal void DetachFrom(VisualElement element)
        {
            if (attached.TryGetValue(element, out var detach))
            {
                attached.Remove(element);
                detach();
            }
        }

        // Starts watching the element; returns what undoes it.
        internal abstract Action Attach(VisualElement element);

        // Applies the setters while the condition holds and restores the earlier values once it stops holding.
        internal static Action<bool> SetterSwitch(VisualElement element, IList<Setter> setters)
        {
            List<(Setter Setter, object Value, bool IsSet, bool FromStyle)> saved = null;
            return holds =>
            {
                if (holds && saved == null)
                {
                    saved = new List<(Setter, object, bool, bool)>();
                    foreach (var setter in setters.Where(s => s.Property != null))
                    {
                        var slot = element.GetSlot(setter.Property, true);
                        saved.Add((setter, slot.Value, slot.IsSet, slot.FromStyle));
                        setter.Apply(element, false);
                    }
                }
                else if (!holds && saved != null)
                {
                    foreach (var (setter, value, isSet, fromStyle) in saved)
                    {
                        element.SetValueCore(setter.Property, value, BindableObject.Origin.Trigger);
                        var slot = element.GetSlot(setter.Property, true);
                        slot.IsSet = isSet;
                        slot.FromStyle = fromStyle;
                    }
                    saved = null;
                }
            };
        }

        /// <summary>
        /// The case-insensitive text comparison at the end is a fallback that Xamarin.Forms does
        /// not make: there a string property reading "Red" does not match a trigger value of "red",
        /// but here it does.
        /// </summary>
        internal static bool ValueMatches(object current, object expected)
        {
            if (current == null || expected == null)
            {
                return current == null && expected == null;
            }
            if (ValueConverters.TryConvertTo(expected, current.GetType(), out var converted) && Equals(current, converted))
            {
                return true;
            }
            return string.Equals(current.ToString(), expected.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }

    [ContentProperty("Setters")]
    public partial class Trigger : TriggerBase
    {
        public Trigger(Type targetType) : base(targetType)
        {
        }

        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        /// <summary>
        /// Only setters run in this stub; the EnterActions and ExitActions of Xamarin.Forms
        /// triggers have no counterpart here.
        /// </summary>
        internal override Action Attach(VisualElement element)
        {
            var apply = SetterSwitch(element, Setters);
            PropertyChangedEventHandler handler = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == Property.PropertyName)
                {
                    apply(ValueMatches(element.GetValue(Property), Value));
                }
            };
            element.PropertyChanged += handler;
            apply(ValueMatches(element.GetValue(Property), Value));
            return () =>
            {
                element.PropertyChanged -= handler;
                apply(false);
            };
        }
    }

    [ContentProperty("Setters")]
    public partial class DataTrigger : TriggerBase
    {
        public DataTrigger(Type targetType) : base(targetType)
        {
        }

        public BindingBase Binding { get; set; }
        public object Value { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        internal override Action Attach(VisualElement element)
        {
            var apply = SetterSwitch(element, Setters);
            var condition = new Condition();
            condition.Changed = () => apply(ValueMatches(condition.GetValue(Condition.ValueProperty), Value));
            PropertyChangedEventHandler handler = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(BindingContext))
                {
                    condition.SetInheritedBindingContext(element.BindingContext);
                }
            };
            element.PropertyChanged += handler;
            condition.SetInheritedBindingContext(element.BindingContext);
            if (Binding != null)
            {
                condition.SetBinding(Condition.ValueProperty, Binding);
            }
            condition.Changed();
            return () =>
            {
                element.PropertyChanged -= handler;
                condition.RemoveBinding(Condition.ValueProperty);
                apply(false);
            };
        }

        // Holds the bound value of one attachment.
        sealed class Condition : BindableObject
        {
            public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(object), typeof(Condition), null,
                propertyChanged: (b, o, n) => ((Condition)b).Changed());

            public Action Changed;
        }
    }

    [ContentProperty("Actions")]
    public partial class EventTrigger : TriggerBase
    {
        public EventTrigger() : base(typeof(BindableObject))
        {
        }

        public string Event { get; set; }
        public IList<TriggerAction> Actions { get; } = new List<TriggerAction>();

        internal override Action Attach(VisualElement element)
        {
            var info = element.GetType().GetEvent(Event, BindingFlags.Public | BindingFlags.Instance);
            if (info == null)
            {
                throw new InvalidOperationException($"No event named {Event} on {element.GetType().Name}");
            }
            var relay = new Relay { Actions = Actions };
            var handler = Delegate.CreateDelegate(info.EventHandlerType, relay, typeof(Relay).GetMethod(nameof(Relay.Handle)));
            info.AddEventHandler(element, handler);
            return () => info.RemoveEventHandler(element, handler);
        }

        sealed class Relay
        {
            public IList<TriggerAction> Actions;

            public void Handle(object sender, EventArgs e)
            {
                foreach (var action in Actions)
                {
                    action.DoInvoke(sender);
                }
            }
        }
    }

    public abstract partial class TriggerAction
    {
        protected TriggerAction(Type associatedType) => AssociatedType = associatedType;

        protected Type AssociatedType { get; }

        protected abstract void Invoke(object sender);

        internal void DoInvoke(object sender) => Invoke(sender);
    }

    public abstract partial class TriggerAction<T> : TriggerAction where T : BindableObject
    {
        protected TriggerAction() : base(typeof(T))
        {
        }

        protected override void Invoke(object sender) => Invoke((T)sender);

        protected abstract void Invoke(T sender);
    }
}
