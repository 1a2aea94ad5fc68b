// Stand-in for Xamarin.Forms: the controls the app uses (Label/Span, Button, ImageButton, Image, Entry, Picker, Switch,
// ActivityIndicator, WebView) and Command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    [ContentProperty("Text")]
    public partial class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label), null);
        public static readonly BindableProperty FormattedTextProperty = BindableProperty.Create(nameof(FormattedText), typeof(FormattedString), typeof(Label), null,
            propertyChanged: (b, o, n) => ReparentChild(b, o, n));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Label), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Label), 14d);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(Label), null);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(Label), TextAlignment.Start);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public FormattedString FormattedText { get => (FormattedString)GetValue(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        /// <summary>
        /// VerticalTextAlignment, MaxLines and LineBreakMode are plain properties in this stub,
        /// while Xamarin.Forms backs them with bindable properties, so bindings, styles and dynamic
        /// resources cannot set them here.
        /// </summary>
        public TextAlignment VerticalTextAlignment { get; set; }
        public int MaxLines { get; set; } = -1;
        public LineBreakMode LineBreakMode { get; set; } = LineBreakMode.WordWrap;

        internal override IEnumerable<Element> ContextChildren
        {
            get
            {
                var formatted = FormattedText;
                return formatted == null ? base.ContextChildren : base.ContextChildren.Append(formatted);
            }
        }
    }

    [ContentProperty("Spans")]
    public partial class FormattedString : Element
    {
        public FormattedString() => Spans = new OwnedCollection<Span>(s => s.Parent = this, s => { if (s.Parent == this) s.Parent = null; });

        public IList<Span> Spans { get; }

        public override IEnumerable<Element> LogicalChildren => Spans;

        public override string ToString() => string.Concat(Spans.Select(s => s.Text));

        public static implicit operator FormattedString(string text) => new FormattedString { Spans = { new Span { Text = text } } };
    }

    [ContentProperty("Text")]
    public partial class Span : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Span), "");

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    }

    public partial class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Button), null);

        public event EventHandler Clicked;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        /// <summary>
        /// Setting Command here leaves IsEnabled alone and does not listen to CanExecuteChanged,
        /// whereas Xamarin.Forms disables the button while the command cannot execute; this stub
        /// instead checks CanExecute on each click in SendClicked.
        /// </summary>
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        /// <summary>
        /// TextColor through BorderWidth are plain properties here, unlike the bindable ones in
        /// Xamarin.Forms.
        /// </summary>
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = 14d;
        public string FontFamily { get; set; }
        public int CornerRadius { get; set; } = -1;
        public Color BorderColor { get; set; } = Color.Default;
        public double BorderWidth { get; set; } = -1d;

        public void SendClicked()
        {
            if (!IsEnabled)
            {
                return;
            }
            Command.ExecuteIfAllowed(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public partial class ImageButton : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageButton), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageButton), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ImageButton), null);

        public event EventHandler Clicked;

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public void SendClicked()
        {
            if (!IsEnabled)
            {
                return;
            }
            Command.ExecuteIfAllowed(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public partial class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image), null);

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        /// <summary>
        /// Aspect is a plain property in this stub, while Xamarin.Forms makes it bindable.
        /// </summary>
        public Aspect Aspect { get; set; } = Aspect.AspectFit;
    }

    public abstract partial class ImageSource : Element
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };

        public static implicit operator ImageSource(string source)
        {
            if (source == null)
            {
                return null;
            }
            return Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);
        }

        public static implicit operator ImageSource(Uri uri) => uri == null ? null : FromUri(uri);
    }

    public partial class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public static implicit operator FileImageSource(string file) => (FileImageSource)FromFile(file);
    }

    public partial class UriImageSource : ImageSource
    {
        public Uri Uri { get; set; }
    }

    public partial class InputView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(InputView), null);

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
    }

    public partial class Entry : InputView
    {
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(Entry), false);

        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public partial class Picker : View
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Picker), null);
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(Picker), null,
            propertyChanged: (b, o, n) => ((Picker)b).OnItemsSourceChanged((IList)o, (IList)n));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(Picker), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Picker)b).OnSelectedIndexChanged());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(Picker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Picker)b).OnSelectedItemChanged(n));

        public Picker() => Items = new OwnedCollection<string>(i => ClampSelectedIndex(), i => ClampSelectedIndex());

        public event EventHandler SelectedIndexChanged;

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        /// <summary>
        /// Items here is neither filled from ItemsSource nor locked while ItemsSource is set; in
        /// Xamarin.Forms, setting ItemsSource fills Items with each item's display text, and
        /// changing Items then throws InvalidOperationException.
        /// </summary>
        public IList<string> Items { get; }

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public BindingBase ItemDisplayBinding { get; set; }

        IList CurrentItems => ItemsSource ?? (IList)Items;

        // The text the phone shows for an item of the list.
        public string GetDisplayText(object item)
        {
            if (item == null)
            {
                return null;
            }
            if (ItemDisplayBinding is Binding binding)
            {
                return binding.Evaluate(item, typeof(string))?.ToString();
            }
            return item.ToString();
        }

        void OnItemsSourceChanged(IList oldValue, IList newValue)
        {
            if (oldValue is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnCollectionChanged;
            }
            OnCollectionChanged(this, null);
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var selected = SelectedItem;
            if (selected != null && CurrentItems.Contains(selected))
            {
                SelectedIndex = CurrentItems.IndexOf(selected);
            }
            else
            {
                ClampSelectedIndex();
            }
        }

        void ClampSelectedIndex()
        {
            var index = Math.Max(-1, Math.Min(SelectedIndex, CurrentItems.Count - 1));
            if (index != SelectedIndex)
            {
                SelectedIndex = index;
            }
            else
            {
                UpdateSelectedItem();
            }
        }

        void OnSelectedIndexChanged()
        {
            UpdateSelectedItem();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        void UpdateSelectedItem()
        {
            var index = SelectedIndex;
            SelectedItem = index < 0 || index >= CurrentItems.Count ? null : CurrentItems[index];
        }

        void OnSelectedItemChanged(object item)
        {
            SelectedIndex = item == null ? -1 : CurrentItems.IndexOf(item);
        }
    }

    public partial class Switch : View
    {
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(Switch), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)));

        public event EventHandler<ToggledEventArgs> Toggled;

        public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
    }

    public partial class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value) => Value = value;

        public bool Value { get; }
    }

    public partial class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ActivityIndicator), false);

        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
    }

    public partial class WebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(WebView), null);

        public WebViewSource Source { get => (WebViewSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        // Every script the app asked the page to run, in order (nothing runs them here).
        public IList<string> EvaluatedScripts { get; } = new List<string>();

        /// <summary>
        /// Gives a completed task whose result is always null, whatever the script; Xamarin.Forms
        /// hands the script to the platform page and returns what it evaluates to.
        /// </summary>
        public Task<string> EvaluateJavaScriptAsync(string script)
        {
            EvaluatedScripts.Add(script);
            return Task.FromResult<string>(null);
        }
    }

    public abstract partial class WebViewSource : BindableObject
    {
        public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };

        public static implicit operator WebViewSource(Uri url) => new UrlWebViewSource { Url = url?.AbsoluteUri };
    }

    public partial class UrlWebViewSource : WebViewSource
    {
        public string Url { get; set; }
    }

    public partial class HtmlWebViewSource : WebViewSource
    {
        public string Html { get; set; }
        public string BaseUrl { get; set; }
    }

    public partial class Command : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;

        public Command(Action<object> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public Command(Action execute, Func<bool> canExecute = null)
            : this(o => execute(), canExecute == null ? (Func<object, bool>)null : o => canExecute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

        public void Execute(object parameter) => execute(parameter);

        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public partial class Command<T> : Command
    {
        /// <summary>
        /// A null execute is not rejected here, so calling Execute then throws
        /// NullReferenceException, while Xamarin.Forms throws ArgumentNullException in the
        /// constructor. Execute also casts directly: a string passed to a Command&lt;int&gt; throws
        /// InvalidCastException, and null reaches execute as default(T), 0 for int. Xamarin.Forms
        /// skips execute for a parameter that is not valid for T.
        /// </summary>
        public Command(Action<T> execute, Func<T, bool> canExecute = null)
            : base(o => execute(Cast(o)), canExecute == null ? (Func<object, bool>)null : o => IsValid(o) && canExecute(Cast(o)))
        {
        }

        static bool IsValid(object o) => o is T || (o == null && (!typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null));

        static T Cast(object o) => o == null ? default : (T)o;
    }

    internal static class CommandExtensions
    {
        public static void ExecuteIfAllowed(this ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
