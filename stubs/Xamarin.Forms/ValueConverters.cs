// Stand-in for Xamarin.Forms: the type converters XAML attribute strings go through (ColorTypeConverter, ThicknessTypeConverter, ...),
// gathered in one helper that the XAML loader and bindings call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Internals
{
    public static partial class ValueConverters
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// These are fixed font sizes. Xamarin.Forms gets named sizes from the platform, so there
        /// they vary by device and element type.
        /// </summary>
        static readonly Dictionary<string, double> NamedSizes = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "Default", 14 }, { "Micro", 10 }, { "Small", 14 }, { "Medium", 17 }, { "Large", 22 },
            { "Body", 16 }, { "Header", 14 }, { "Title", 24 }, { "Subtitle", 16 }, { "Caption", 12 }
        };

        public static bool TryConvertFromString(string text, Type targetType, out object value)
        {
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            var t = text?.Trim() ?? "";
            value = null;
            if (type == typeof(string) || type == typeof(object))
            {
                value = text;
            }
            else if (type.IsEnum)
            {
                value = Enum.TryParse(type, t, true, out var e) ? e : null;
            }
            else if (type == typeof(double) && NamedSizes.TryGetValue(t, out var size))
            {
                value = size;
            }
            else if (type.IsPrimitive || type == typeof(decimal))
            {
                try
                {
                    value = Convert.ChangeType(t, type, Invariant);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                }
            }
            else if (type == typeof(Color))
            {
                value = ParseColor(t);
            }
            else if (type == typeof(Brush) || type == typeof(SolidColorBrush))
            {
                value = ParseColor(t) is Color color ? new SolidColorBrush(color) : null;
            }
            else if (type == typeof(Thickness))
            {
                var n = Numbers(t);
                value = n?.Length == 1 ? new Thickness(n[0]) : n?.Length == 2 ? new Thickness(n[0], n[1]) : n?.Length == 4 ? new Thickness(n[0], n[1], n[2], n[3]) : (object)null;
            }
            else if (type == typeof(CornerRadius))
            {
                var n = Numbers(t);
                value = n?.Length == 1 ? new CornerRadius(n[0]) : n?.Length == 4 ? new CornerRadius(n[0], n[1], n[2], n[3]) : (object)null;
            }
            else if (type == typeof(GridLength))
            {
                value = ParseGridLength(t);
            }
            else if (type == typeof(ColumnDefinitionCollection) || type == typeof(RowDefinitionCollection))
            {
                var lengths = t.Split(',').Select(s => ParseGridLength(s.Trim())).ToList();
                if (lengths.All(l => l != null))
                {
                    value = type == typeof(RowDefinitionCollection)
                        ? new RowDefinitionCollection().With(lengths.Select(l => new RowDefinition { Height = l.Value }))
                        : (object)new ColumnDefinitionCollection().With(lengths.Select(l => new ColumnDefinition { Width = l.Value }));
                }
            }
            else if (type == typeof(TimeSpan))
            {
                value = TimeSpan.TryParse(t, Invariant, out var span) ? span : (object)null;
            }
            else if (type == typeof(DateTime))
            {
                value = DateTime.TryParse(t, Invariant, DateTimeStyles.None, out var date) ? date : (object)null;
            }
            else
            {
                // LayoutOptions and the like: a static field of the type named by the text; ImageSource and the like: an implicit conversion.
                var field = type.GetField(t, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                var implicitOp = FindImplicit(typeof(string), type);
                value = field != null && type.IsAssignableFrom(field.FieldType) ? field.GetValue(null) : implicitOp?.Invoke(null, new object[] { text });
            }
            return value != null || (text == null && !type.IsValueType);
        }

        // Converts a value of any type for a property of the target type (bindings, setters, SetValue).
        public static bool TryConvertTo(object value, Type targetType, out object result)
        {
            result = value;
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (value == null)
            {
                return !targetType.IsValueType || type != targetType;
            }
            if (type.IsInstanceOfType(value))
            {
                return true;
            }
            if (type == typeof(string))
            {
                result = value is IConvertible ? Convert.ToString(value, Invariant) : value.ToString();
                return true;
            }
            if (value is string text)
            {
                return TryConvertFromString(text, type, out result);
            }
            var implicitOp = FindImplicit(value.GetType(), type);
            if (implicitOp != null)
            {
                result = implicitOp.Invoke(null, new[] { value });
                return true;
            }
            try
            {
                if (type.IsEnum && value is IConvertible)
                {
                    result = Enum.ToObject(type, value);
                    return true;
                }
                if (value is IConvertible && (type.IsPrimitive || type == typeof(decimal)))
                {
                    result = Convert.ChangeType(value, type, Invariant);
                    return true;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
            }
            return false;
        }

        static MethodInfo FindImplicit(Type from, Type to)
        {
            return to.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(from.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && to.IsAssignableFrom(m.ReturnType)
                    && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
        }

        /// <summary>
        /// Only hex text and names of Color fields are read here. The Xamarin.Forms color converter
        /// also accepts the rgb(), rgba(), hsl() and hsla() forms.
        /// </summary>
        static object ParseColor(string text)
        {
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                var color = Color.FromHex(text);
                return color == Color.Default ? (object)null : color;
            }
            var field = typeof(Color).GetField(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            return field?.FieldType == typeof(Color) ? field.GetValue(null) : null;
        }

        static GridLength? ParseGridLength(string text)
        {
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase))
            {
                return GridLength.Auto;
            }
            bool star = text.EndsWith("*", StringComparison.Ordinal);
            var number = star ? text.TrimEnd('*').Trim() : text;
            if (star && number.Length == 0)
            {
                return GridLength.Star;
            }
            if (!double.TryParse(number, NumberStyles.Float, Invariant, out var d))
            {
                return null;
            }
            return new GridLength(d, star ? GridUnitType.Star : GridUnitType.Absolute);
        }

        static double[] Numbers(string text)
        {
            var parts = text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var numbers = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, Invariant, out numbers[i]))
                {
                    return null;
                }
            }
            return numbers;
        }

        static T With<T, TItem>(this T collection, IEnumerable<TItem> items) where T : ICollection<TItem>
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
            return collection;
        }
    }
}
