// The phone, in process: starts the Android head's launcher activity on the UI thread, runs the commands a finger
// or the phone gives (tap, type, pick, back, network, GPS...) and returns the screen as text after each.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static Stubs.Device.ScreenText;

namespace Stubs.Device
{
    public sealed class Handset : IDisposable
    {
        const int WaitMs = 15000;
        const string HeadAssembly = "TORTATEC.CustomerApp.Android";

        readonly ConcurrentQueue<string> crashes = new ConcurrentQueue<string>();
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        readonly UiThread ui;
        int shownRequests;

        Handset()
        {
            // An exception on the UI thread is kept as a crash for the next command's output while
            // the app keeps running, where on a phone it would end the process.
            ui = new UiThread(ex => crashes.Enqueue(ex.ToString()));
        }

        public Xamarin.Forms.Application App => ActivityHost.Application;

        public bool Closed => ActivityHost.Closed;

        public static Handset Start(string serverUrl = null, string dataDir = null)
        {
            Setting("TORTATEC_SERVER_URL", serverUrl, "http://localhost:5080/");
            Setting("TORTATEC_DATA_DIR", dataDir, Path.GetFullPath(".device-data"));
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("TORTATEC_DATA_DIR"));
            HttpWatch.Start();
            var launcher = new AppProcess().LoadFromAssemblyName(new AssemblyName(HeadAssembly)).GetTypes()
                .FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("no activity with MainLauncher = true in " + HeadAssembly);
            var handset = new Handset();
            handset.Ui(handset.Reset);
            handset.ui.BeginInvokeOnMainThread(() => ActivityHost.Start(launcher, null));
            handset.WaitIdle();
            return handset;
        }

        static void Setting(string name, string value, string fallback)
        {
            if (value != null || Environment.GetEnvironmentVariable(name) == null)
            {
                Environment.SetEnvironmentVariable(name, value ?? fallback);
            }
        }

        // A fresh start: nothing left over from an app started earlier in this process.
        void Reset()
        {
            Xamarin.Forms.Device.PlatformServices = null;
            ActivityHost.Reset();
            ActivityHost.PlatformServices = ui;
            MessagingCenter.ClearSubscribers();
            Xamarin.Forms.Application.Current = null;
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync(false);
            }
            Phone.Reset();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                lock (alerts)
                {
                    alerts.Add(alert);
                }
            });
        }

        public T OnUi<T>(Func<T> f)
        {
            return ui.Invoke(f);
        }

        void Ui(Action action)
        {
            ui.Invoke(() =>
            {
                action();
                return 0;
            });
        }

        bool WaitingForUser()
        {
            lock (alerts)
            {
                return alerts.Count > 0;
            }
        }

        void WaitIdle()
        {
            ui.WaitIdle(WaitingForUser, WaitMs);
        }

        public string Screen()
        {
            return Shot(false).ToString();
        }

        // The screen now; markShown: the phone requests on it count as seen.
        ScreenText Shot(bool markShown)
        {
            return OnUi(() =>
            {
                var requests = Phone.Requests.Skip(shownRequests).ToList();
                shownRequests += markShown ? requests.Count : 0;
                lock (alerts)
                {
                    return ScreenText.Read(App, ActivityHost.Current?.GetType().Name, alerts, requests);
                }
            });
        }

        public bool WaitFor(string text, int timeoutMs = WaitMs)
        {
            var end = Environment.TickCount64 + timeoutMs;
            while (!Screen().Contains(text))
            {
                if (Environment.TickCount64 > end)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
            return true;
        }

        // Runs one command line and returns what it reported followed by the screen.
        public string Do(string command)
        {
            string error = null;
            try
            {
                Run(command.Trim());
            }
            catch (DeviceError ex)
            {
                error = "! " + ex.Message;
            }
            catch (Exception ex)
            {
                crashes.Enqueue((ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).ToString());
            }
            WaitIdle();
            var output = new StringBuilder();
            while (crashes.TryDequeue(out var crash))
            {
                output.AppendLine("! crash: " + crash);
            }
            if (error != null)
            {
                output.AppendLine(error);
            }
            return output.Append(Shot(true)).ToString();
        }

        void Run(string command)
        {
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            switch (verb.ToLowerInvariant())
            {
                case "":
                case "show":
                case "quit":
                    return;
                case "tap":
                    Ui(() => Tap(Find(Need(Unquote(rest), "tap <name or text>"))));
                    return;
                case "type":
                    var (entryName, typed) = Split(rest);
                    Ui(() => TypeInto(Find(Need(entryName, "type <name> <text>"), element => Has(element, "Placeholder")), typed));
                    return;
                case "pick":
                    var (pickerName, choice) = Split(rest);
                    Ui(() => Pick(Find(Need(pickerName, "pick <name> <item>")), Need(choice, "pick <name> <item>")));
                    return;
                case "toggle":
                    Ui(() => Toggle(Find(Need(Unquote(rest), "toggle <name>"))));
                    return;
                case "back":
                    Ui(Back);
                    return;
                case "alert":
                    Ui(() => Answer(Need(rest, "alert <button text>")));
                    return;
                case "network":
                    var access = rest == "off" ? NetworkAccess.None : rest == "on" ? NetworkAccess.Internet : throw new DeviceError("network off|on");
                    Ui(() => Phone.NetworkAccess = access);
                    return;
                case "gps":
                    var fix = rest == "off" ? null : Point(rest, "gps <lat> <lng> | gps off");
                    Ui(() => Phone.Location = fix == null ? null : new Location(fix[0], fix[1]));
                    return;
                case "photo":
                    var photo = Need(rest, "photo <path>");
                    Ui(() => Phone.Photo = photo);
                    return;
                case "maptap":
                    var point = Point(rest, "maptap <lat> <lng>");
                    Ui(() => MapTap(point[0], point[1]));
                    return;
                // Only the Forms app's sleep and resume handlers run here and the activity gets no
                // lifecycle call, unlike a phone, where pausing and resuming the activity is what
                // makes Forms send them.
                case "sleep":
                    Ui(() => App.SendSleep());
                    return;
                case "resume":
                    Ui(() => App.SendResume());
                    return;
                case "wait":
                    if (!WaitFor(Need(rest, "wait <text>")))
                    {
                        throw new DeviceError("\"" + rest + "\" did not show within 15 s");
                    }
                    return;
                default:
                    throw new DeviceError("unknown command: " + verb);
            }
        }

        static string Need(string argument, string usage)
        {
            return string.IsNullOrEmpty(argument) ? throw new DeviceError("usage: " + usage) : argument;
        }

        // "name rest" or "\"a name\" rest".
        static (string, string) Split(string s)
        {
            if (s.StartsWith("\""))
            {
                var close = s.IndexOf('"', 1);
                if (close > 0)
                {
                    return (s.Substring(1, close - 1), s.Substring(close + 1).TrimStart());
                }
            }
            var space = s.IndexOf(' ');
            return space < 0 ? (s, "") : (s.Substring(0, space), s.Substring(space + 1));
        }

        static string Unquote(string s)
        {
            return s.Length > 1 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;
        }

        static double[] Point(string s, string usage)
        {
            var parts = s.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
            {
                throw new DeviceError("usage: " + usage);
            }
            return new[] { lat, lng };
        }

        // By x:Name first, then by exact visible text, then by text containing the words, then by what the screen prints
        // for it (an image by its file name); on the topmost layer. "name #n" takes the n-th of several that match.
        // Typing looks only at what takes text input.
        Element Find(string name, Func<Element, bool> accepts = null)
        {
            if (WaitingForUser())
            {
                throw new DeviceError("an alert is open: answer it with alert <button>");
            }
            var nth = System.Text.RegularExpressions.Regex.Match(name, @"^(.+?)\s+#(\d+)$");
            var index = nth.Success ? int.Parse(nth.Groups[2].Value, CultureInfo.InvariantCulture) - 1 : 0;
            name = nth.Success ? nth.Groups[1].Value : name;
            var screen = Shot(false);
            for (var layer = screen.Layers; layer > 0; layer--)
            {
                var found = Find(screen.Layer(layer).Where(r => accepts == null || accepts(r.Element)).ToList(), name);
                if (found.Count > 0)
                {
                    // A match found only on a lower layer is refused here, where on a phone the
                    // tap would land on the popup covering it.
                    return layer != screen.Layers ? throw new DeviceError("\"" + name + "\" is covered by a popup")
                        : index < found.Count ? found[index] : throw new DeviceError("only " + found.Count + " on the screen match \"" + name + "\"");
                }
            }
            throw new DeviceError("nothing called \"" + name + "\" on the screen");
        }

        static List<Element> Find(List<(Element Element, string Text, string Printed)> shown, string name)
        {
            var ways = new Func<(Element Element, string Text, string Printed), bool>[]
            {
                r => r.Element.StyleId == name,
                r => r.Text == name,
                r => string.Equals(r.Text, name, StringComparison.OrdinalIgnoreCase),
                r => r.Text != null && r.Text.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0,
                r => r.Printed.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0,
            };
            return ways.Select(way => shown.Where(way).Select(r => r.Element).ToList()).FirstOrDefault(found => found.Count > 0) ?? new List<Element>();
        }

        // The element's own click, else the nearest tap gesture up to its list item; an item also gets selected in its list.
        void Tap(Element target)
        {
            Element clicked = null;
            var selected = false;
            for (var element = target; element != null && !selected; element = element.Parent)
            {
                if (clicked == null)
                {
                    // A disabled element stops the tap with an error here, where on a phone the
                    // tap would simply do nothing.
                    if (element is VisualElement visual && !visual.IsEnabled)
                    {
                        throw new DeviceError((element.StyleId ?? element.GetType().Name) + " is disabled");
                    }
                    var click = element.GetType().GetMethod("SendClicked", System.Type.EmptyTypes);
                    var gesture = (element as Xamarin.Forms.View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (click != null)
                    {
                        click.Invoke(element, null);
                        clicked = element;
                    }
                    else if (gesture != null)
                    {
                        gesture.SendTapped((Xamarin.Forms.View)element);
                        clicked = element;
                    }
                }
                // As on a phone, a list whose SelectionMode is None selects nothing on a tap.
                if (element.Parent != null && IsList(element.Parent) && Get(element.Parent, "SelectionMode")?.ToString() != "None")
                {
                    Set(element.Parent, "SelectedItem", element.BindingContext);
                    selected = true;
                }
            }
            if (clicked == null && !selected)
            {
                throw new DeviceError("nothing happens on a tap there");
            }
        }

        void TypeInto(Element target, string text)
        {
            if (!(target is VisualElement visual) || !Has(target, "Text"))
            {
                throw new DeviceError("cannot type into " + target.GetType().Name);
            }
            // The whole text is set in one assignment between focus and unfocus, so the entry
            // reports a single text change rather than one per keystroke as a phone keyboard
            // gives.
            visual.Focus();
            Set(target, "Text", text);
            visual.Unfocus();
        }

        void Pick(Element target, string choice)
        {
            var source = Get(target, "ItemsSource") ?? Get(target, "DataSource");
            var items = (source as System.Collections.IEnumerable)?.Cast<object>().ToList();
            var byIndex = items == null;
            if (byIndex)
            {
                items = (Get(target, "Items") as System.Collections.IEnumerable)?.Cast<object>().ToList()
                    ?? throw new DeviceError("cannot pick in " + target.GetType().Name);
            }
            var texts = items.Select(i => byIndex ? i?.ToString() : ItemText(target, i) ?? "").ToList();
            var index = texts.FindIndex(t => string.Equals(t, choice, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                index = texts.FindIndex(t => t != null && t.IndexOf(choice, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            if (index < 0 && (!int.TryParse(choice, out index) || index < 0 || index >= items.Count))
            {
                throw new DeviceError("no item \"" + choice + "\" in " + (target.StyleId ?? target.GetType().Name) + ": " + string.Join(" | ", texts));
            }
            if (byIndex || !Has(target, "SelectedItem"))
            {
                Set(target, "SelectedIndex", index);
            }
            else
            {
                Set(target, "SelectedItem", items[index]);
            }
        }

        void Toggle(Element target)
        {
            if (Get(target, "IsToggled") is bool on)
            {
                Set(target, "IsToggled", !on);
            }
            else if (Has(target, "IsChecked"))
            {
                var isChecked = Get(target, "IsChecked") is bool value && value;
                Set(target, "IsChecked", !isChecked);
            }
            else
            {
                throw new DeviceError("cannot toggle " + target.GetType().Name);
            }
        }

        // The hardware back key: the top popup first, else the activity (modal page, main page, then close).
        void Back()
        {
            if (WaitingForUser())
            {
                // Back dismisses an alert as its cancel button does.
                Close(alerts[0], false);
                return;
            }
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups[popups.Count - 1].SendBackButtonPressed())
                {
                    PopupNavigation.Instance.PopAsync(false);
                }
                return;
            }
            (ActivityHost.Current ?? throw new DeviceError("the app is closed")).OnBackPressed();
        }

        void Answer(string button)
        {
            AlertArguments alert;
            lock (alerts)
            {
                alert = alerts.FirstOrDefault() ?? throw new DeviceError("no alert is showing");
            }
            if (string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase))
            {
                Close(alert, true);
            }
            else if (string.Equals(button, alert.Cancel, StringComparison.OrdinalIgnoreCase))
            {
                Close(alert, false);
            }
            else
            {
                throw new DeviceError("the alert has no button \"" + button + "\"");
            }
        }

        void Close(AlertArguments alert, bool result)
        {
            lock (alerts)
            {
                alerts.Remove(alert);
            }
            alert.SetResult(result);
        }

        // A tap on the web map: the page's JavaScript bridge hands "lat,lng" to the web view's InvokeAction.
        void MapTap(double lat, double lng)
        {
            foreach (var (element, _, _) in Shot(false).Reachable)
            {
                var invoke = element.GetType().GetMethod("InvokeAction", new[] { typeof(string) });
                if (invoke != null)
                {
                    // The point goes straight to the control's InvokeAction, skipping the page's
                    // script and JSBridge, which a real tap on the map passes through.
                    invoke.Invoke(element, new object[] { lat.ToString(CultureInfo.InvariantCulture) + "," + lng.ToString(CultureInfo.InvariantCulture) });
                    return;
                }
            }
            throw new DeviceError("no web map on the screen");
        }

        public void Dispose()
        {
            // The app's process ends: what its connections still post to the phone is lost.
            ui.Dispose();
        }

        sealed class DeviceError : Exception
        {
            public DeviceError(string message) : base(message)
            {
            }
        }
    }
}
