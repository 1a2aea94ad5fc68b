// Stand-in for Xamarin.Forms: BindingBase, Binding, IValueConverter and the expression that keeps a target in step with its source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract partial class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
    }

    public partial class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }

        // Reads the bound value once from the given source (no subscription); used for display bindings such as Picker.ItemDisplayBinding.
        internal object Evaluate(object source, Type targetType)
        {
            var steps = BindingExpression.ParsePath(Path);
            var value = source;
            foreach (var step in steps)
            {
                if (value == null)
                {
                    return null;
                }
                value = BindingExpression.ReadStep(value, step, out _);
            }
            return BindingExpression.ToTarget(this, value, targetType);
        }
    }

    internal sealed class BindingExpression
    {
        readonly BindableObject target;
        readonly BindableProperty property;
        readonly Binding binding;
        readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        object leafObject;
        string leafStep;
        bool pushing;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        public Binding Binding => binding;

        public BindingMode Mode => binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;

        public bool UsesContext => binding.Source == null;

        public void Apply()
        {
            if (pushing)
            {
                return;
            }
            Unsubscribe();
            // A set Source is used as the object itself, so a RelativeBindingSource, which
            // Xamarin.Forms resolves against the visual tree, would be read here as a plain
            // object.
            var source = binding.Source ?? (property == BindableObject.BindingContextProperty ? target.InheritedContext : target.BindingContext);
            var steps = ParsePath(binding.Path);
            var mode = Mode;
            object value = source;
            bool resolved = true;
            leafObject = null;
            leafStep = null;
            for (int i = 0; i < steps.Count; i++)
            {
                if (value == null)
                {
                    resolved = false;
                    break;
                }
                if (mode != BindingMode.OneTime && value is INotifyPropertyChanged npc)
                {
                    var name = StepName(steps[i]);
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || (name == "Item" && e.PropertyName.StartsWith("Item[", StringComparison.Ordinal)))
                        {
                            OnSourceChanged();
                        }
                    };
                    npc.PropertyChanged += handler;
                    subscriptions.Add((npc, handler));
                }
                leafObject = value;
                leafStep = steps[i];
                value = ReadStep(value, steps[i], out bool found);
                if (!found)
                {
                    resolved = false;
                    break;
                }
            }
            if (mode == BindingMode.OneWayToSource)
            {
                PushToSource();
                return;
            }
            if (!resolved)
            {
                // A path that cannot be resolved gives the property's default here, whereas
                // Xamarin.Forms first uses the binding's FallbackValue, which this Binding lacks,
                // as it also lacks TargetNullValue.
                target.SetValueCore(property, property.DefaultValue, BindableObject.Origin.Binding);
                return;
            }
            target.SetValueCore(property, ToTarget(binding, value, property.ReturnType), BindableObject.Origin.Binding);
        }

        void OnSourceChanged()
        {
            if (Device.PlatformServices != null && Device.PlatformServices.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(Apply);
            }
            else
            {
                Apply();
            }
        }

        public void Unapply() => Unsubscribe();

        void Unsubscribe()
        {
            foreach (var (source, handler) in subscriptions)
            {
                source.PropertyChanged -= handler;
            }
            subscriptions.Clear();
        }

        public void PushToSource()
        {
            var mode = Mode;
            if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource)
            {
                return;
            }
            if (leafObject == null || leafStep == null)
            {
                return;
            }
            var value = target.GetValue(property);
            var member = FindMember(leafObject, leafStep, out var index);
            if (member == null || !member.CanWrite)
            {
                return;
            }
            if (binding.Converter != null)
            {
                value = binding.Converter.ConvertBack(value, member.PropertyType, binding.ConverterParameter, CultureInfo.CurrentUICulture);
            }
            if (!ValueConverters.TryConvertTo(value, member.PropertyType, out var converted))
            {
                return;
            }
            pushing = true;
            try
            {
                member.SetValue(leafObject, converted, index == null ? null : new[] { index });
            }
            finally
            {
                pushing = false;
            }
        }

        internal static object ToTarget(Binding binding, object value, Type targetType)
        {
            if (binding.Converter != null)
            {
                value = binding.Converter.Convert(value, targetType, binding.ConverterParameter, CultureInfo.CurrentUICulture);
            }
            if (binding.StringFormat != null)
            {
                value = string.Format(binding.StringFormat, value);
            }
            if (value != null && ValueConverters.TryConvertTo(value, targetType, out var converted))
            {
                return converted;
            }
            return value;
        }

        internal static List<string> ParsePath(string path)
        {
            var steps = new List<string>();
            if (string.IsNullOrWhiteSpace(path) || path.Trim() == ".")
            {
                return steps;
            }
            foreach (var part in path.Split('.'))
            {
                var p = part.Trim();
                int bracket = p.IndexOf('[');
                if (bracket > 0)
                {
                    steps.Add(p.Substring(0, bracket));
                    p = p.Substring(bracket);
                }
                if (p.Length > 0)
                {
                    steps.Add(p);
                }
            }
            return steps;
        }

        static string StepName(string step) => step.StartsWith("[", StringComparison.Ordinal) ? "Item" : step;

        static PropertyInfo FindMember(object obj, string step, out object index)
        {
            index = null;
            var type = obj.GetType();
            if (!step.StartsWith("[", StringComparison.Ordinal))
            {
                return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == step && p.GetIndexParameters().Length == 0);
            }
            var text = step.Substring(1, step.Length - 2).Trim();
            foreach (var candidate in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var parameters = candidate.GetIndexParameters();
                if (parameters.Length == 1 && ValueConverters.TryConvertTo(text, parameters[0].ParameterType, out index))
                {
                    return candidate;
                }
            }
            return null;
        }

        internal static object ReadStep(object obj, string step, out bool found)
        {
            var member = FindMember(obj, step, out var index);
            if (member == null || !member.CanRead)
            {
                if (obj is IList list && step.StartsWith("[", StringComparison.Ordinal) && int.TryParse(step.Trim('[', ']'), out var i) && i >= 0 && i < list.Count)
                {
                    found = true;
                    return list[i];
                }
                found = false;
                return null;
            }
            found = true;
            try
            {
                return member.GetValue(obj, index == null ? null : new[] { index });
            }
            catch (TargetInvocationException)
            {
                found = false;
                return null;
            }
        }
    }
}
