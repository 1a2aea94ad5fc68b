// The screen as text: the top page, the open popups, a pending alert and the phone's requests; one line for each
// visible element (type, #x:Name, text or value) and each one that takes a tap. Also finds an element by name,
// visible text or printed line for a command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Stubs.Device
{
    sealed class ScreenText
    {
        readonly StringBuilder text = new StringBuilder();
        readonly List<(Element Element, string Text, string Printed, int Layer)> shown = new List<(Element, string, string, int)>();
        int layer;

        public override string ToString()
        {
            return text.ToString();
        }

        // What a finger can reach, topmost layer (the last popup) first.
        public IEnumerable<(Element Element, string Text, string Printed)> Reachable => Layer(layer);

        public IEnumerable<(Element Element, string Text, string Printed)> Layer(int index)
        {
            return shown.Where(s => s.Layer == index).Select(s => (s.Element, s.Text, s.Printed));
        }

        public int Layers => layer;

        public static Page TopPage(Application app)
        {
            var main = app?.MainPage;
            if (main == null)
            {
                return null;
            }
            var modals = main.Navigation.ModalStack;
            var top = modals.Count > 0 ? modals[modals.Count - 1] : main;
            // Only a NavigationPage is narrowed to its current page. A tabbed or flyout main page
            // is walked whole, so all of its child pages print and can be found, not only the one
            // a phone would show.
            return top is NavigationPage navigation && navigation.CurrentPage != null ? navigation.CurrentPage : top;
        }

        public static ScreenText Read(Application app, string activity, IList<Xamarin.Forms.Internals.AlertArguments> alerts, IEnumerable<string> requests)
        {
            var screen = new ScreenText();
            screen.text.AppendLine("[activity] " + (activity ?? "none (the app is closed)"));
            if (activity != null)
            {
                screen.AddRoot("page", TopPage(app));
                foreach (var popup in PopupNavigation.Instance.PopupStack)
                {
                    screen.AddRoot("popup", popup);
                }
            }
            if (alerts.Count > 0 && activity != null)
            {
                var alert = alerts[0];
                var buttons = string.Concat(new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => " [" + b + "]"));
                screen.text.AppendLine("[alert] " + alert.Title + ": " + alert.Message + buttons + (alerts.Count > 1 ? $" (+{alerts.Count - 1} more)" : ""));
            }
            foreach (var request in requests)
            {
                screen.text.AppendLine("[phone] " + request);
            }
            return screen;
        }

        void AddRoot(string kind, Page page)
        {
            if (page == null)
            {
                text.AppendLine("[page] none");
                return;
            }
            layer++;
            var title = Str(Get(page, "Title"));
            text.AppendLine($"[{kind}] {TypeName(page)}{(string.IsNullOrEmpty(page.StyleId) ? "" : " #" + page.StyleId)}{(string.IsNullOrEmpty(title) ? "" : " " + Quote(title))}");
            foreach (var child in Children(page))
            {
                Walk(child, 1, null);
            }
        }

        void Walk(Element element, int depth, object selected)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var value = Value(element);
            var isSelected = selected != null && element.BindingContext == selected;
            // An element a finger can tap shows even while it is empty (a blank address label, a card built in code).
            var tappable = element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            if (value != null || !string.IsNullOrEmpty(element.StyleId) || isSelected || tappable)
            {
                var line = new string(' ', depth * 2) + TypeName(element);
                if (!string.IsNullOrEmpty(element.StyleId))
                {
                    line += " #" + element.StyleId;
                }
                if (value != null)
                {
                    line += " " + value;
                }
                text.AppendLine(isSelected ? line + " (selected)" : line);
                shown.Add((element, VisibleText(element), line.TrimStart(), layer));
                depth++;
            }
            var inner = IsList(element) ? Get(element, "SelectedItem") : null;
            foreach (var child in Children(element))
            {
                Walk(child, depth, inner);
            }
        }

        static IEnumerable<Element> Children(Element element)
        {
            return element.LogicalChildren ?? Enumerable.Empty<Element>();
        }

        public static bool IsList(Element element)
        {
            return Has(element, "ItemTemplate") && Has(element, "SelectedItem");
        }

        static string TypeName(object o)
        {
            var name = o.GetType().Name;
            var tick = name.IndexOf('`');
            return tick < 0 ? name : name.Substring(0, tick);
        }

        // The element's text as a user reads it: its text (spans joined, a password masked), else placeholder, else title.
        public static string VisibleText(Element element)
        {
            var text = Text(element);
            var placeholder = Str(Get(element, "Placeholder"));
            return !string.IsNullOrEmpty(text) ? text : !string.IsNullOrEmpty(placeholder) ? placeholder : Str(Get(element, "Title"));
        }

        static string Text(Element element)
        {
            var spans = Get(element, "FormattedText") is object formatted && Get(formatted, "Spans") is IEnumerable list
                ? string.Concat(list.Cast<object>().Select(s => Str(Get(s, "Text"))))
                : null;
            var text = !string.IsNullOrEmpty(spans) ? spans : Str(Get(element, "Text"));
            if (!string.IsNullOrEmpty(text) && Get(element, "IsPassword") is bool hidden && hidden)
            {
                text = new string('•', text.Length);
            }
            return text;
        }

        static string Value(Element element)
        {
            var parts = new List<string>();
            var text = Text(element);
            var placeholder = Str(Get(element, "Placeholder"));
            if (!string.IsNullOrEmpty(text))
            {
                parts.Add(Quote(text));
            }
            else if (!string.IsNullOrEmpty(placeholder))
            {
                parts.Add("[" + placeholder + "]");
            }
            if (Has(element, "SelectedItem") && !Has(element, "ItemTemplate"))
            {
                var selected = SelectedText(element);
                if (selected == null || selected != text)
                {
                    parts.Add(selected == null ? "(nothing picked)" : "= " + Quote(selected));
                }
            }
            var title = Str(Get(element, "Title"));
            if (!string.IsNullOrEmpty(title))
            {
                parts.Add("(" + title + ")");
            }
            if (Get(element, "IsToggled") is bool toggled)
            {
                parts.Add(toggled ? "on" : "off");
            }
            if (Has(element, "IsChecked"))
            {
                parts.Add(Get(element, "IsChecked") is bool isChecked && isChecked ? "[x]" : "[ ]");
            }
            var source = Get(element, "Source");
            var file = Str(Get(source, "File") ?? Get(source, "Url") ?? Get(source, "Uri") ?? (Get(source, "Html") != null ? "html" : null) ?? (source as string));
            if (!string.IsNullOrEmpty(file))
            {
                parts.Add(file);
            }
            var uri = Str(Get(element, "Uri"));
            if (element is WebView && !string.IsNullOrEmpty(uri))
            {
                parts.Add(uri);
            }
            if (Get(element, "EvaluatedScripts") is ICollection scripts)
            {
                parts.Add("scripts=" + scripts.Count);
            }
            if (Get(element, "Pins") is ICollection pins && Get(element, "Polylines") is ICollection lines)
            {
                parts.Add($"pins={pins.Count} lines={lines.Count}");
            }
            if (Get(element, "IsRunning") is bool running && running)
            {
                parts.Add("(running)");
            }
            return parts.Count == 0 ? null : string.Join(" ", parts);
        }

        static string SelectedText(Element element)
        {
            var item = Get(element, "SelectedItem");
            if (item == null && Get(element, "Items") is IList items && Get(element, "SelectedIndex") is int index && index >= 0 && index < items.Count)
            {
                return Str(items[index]);
            }
            return ItemText(element, item);
        }

        // How a picker, combo box or list shows one of its items.
        public static string ItemText(Element element, object item)
        {
            if (item == null)
            {
                return null;
            }
            var display = element.GetType().GetMethod("GetDisplayText", new[] { typeof(object) });
            if (display != null)
            {
                return Str(display.Invoke(element, new[] { item }));
            }
            if (IsList(element))
            {
                var view = element.LogicalChildren.FirstOrDefault(c => c.BindingContext == item);
                if (view != null)
                {
                    return string.Join(" ", Descendants(view).Select(VisibleText).Where(t => !string.IsNullOrEmpty(t)));
                }
            }
            var path = Str(Get(element, "DisplayMemberPath"));
            return Str(string.IsNullOrEmpty(path) ? item : Get(item, path));
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in Children(element))
            {
                if (!(child is VisualElement visual) || visual.IsVisible)
                {
                    foreach (var descendant in Descendants(child))
                    {
                        yield return descendant;
                    }
                }
            }
        }

        static string Quote(string s)
        {
            return "\"" + s.Replace("\n", " ").Replace("\r", "") + "\"";
        }

        static string Str(object o)
        {
            return o == null ? null : Convert.ToString(o, CultureInfo.CurrentCulture);
        }

        static PropertyInfo Property(object o, string name)
        {
            for (var type = o?.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            return null;
        }

        public static bool Has(object o, string name)
        {
            return Property(o, name) != null;
        }

        public static object Get(object o, string name)
        {
            return Property(o, name)?.GetValue(o);
        }

        public static void Set(object o, string name, object value)
        {
            try
            {
                Property(o, name).SetValue(o, value);
            }
            catch (TargetInvocationException ex)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }
}
