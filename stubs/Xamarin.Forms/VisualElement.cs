// Stand-in for Xamarin.Forms: NavigableElement, VisualElement, View and the tap gesture recognizer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public partial class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement), null,
            propertyChanged: (b, o, n) => ((NavigableElement)b).OnStyleChanged((Style)o, (Style)n));

        INavigation navigation;

        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }

        public INavigation Navigation => navigation ?? (navigation = new NavigationProxy(this));

        void OnStyleChanged(Style oldStyle, Style newStyle)
        {
            oldStyle?.UnApply(this);
            newStyle?.Apply(this);
        }
    }

    public partial class VisualElement : NavigableElement
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);

        ResourceDictionary resources;
        IList<TriggerBase> triggers;

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

        public bool IsFocused => (bool)GetValue(IsFocusedProperty);

        /// <summary>
        /// Opacity, Background and the three size requests are plain properties in this stub, so
        /// bindings, styles, triggers and dynamic resources cannot target them. In Xamarin.Forms
        /// each is backed by a BindableProperty with the same default.
        /// </summary>
        public double Opacity { get; set; } = 1d;
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Brush Background { get; set; }
        public double HeightRequest { get; set; } = -1d;
        public double WidthRequest { get; set; } = -1d;
        public double MinimumHeightRequest { get; set; } = -1d;
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set
            {
                resources = value;
                ResolveDynamicResourcesDeep();
            }
        }

        internal override ResourceDictionary LocalResources => resources;

        public IList<TriggerBase> Triggers => triggers ?? (triggers = new OwnedCollection<TriggerBase>(t => t.AttachTo(this), t => t.DetachFrom(this)));

        /// <summary>
        /// This stub sets IsFocused, raises Focused itself and always returns true, even when no
        /// platform view exists. Xamarin.Forms instead asks the platform renderer for focus and
        /// returns whether it was granted, which is false when nothing handles the request.
        /// </summary>
        public bool Focus()
        {
            if (!IsFocused)
            {
                SetValueCore(IsFocusedProperty, true, Origin.Trigger);
                Focused?.Invoke(this, new FocusEventArgs(this, true));
            }
            return true;
        }

        public void Unfocus()
        {
            if (IsFocused)
            {
                SetValueCore(IsFocusedProperty, false, Origin.Trigger);
                Unfocused?.Invoke(this, new FocusEventArgs(this, false));
            }
        }
    }

    public partial class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }

        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public partial class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        IList<IGestureRecognizer> gestureRecognizers;

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }

        public IList<IGestureRecognizer> GestureRecognizers => gestureRecognizers ?? (gestureRecognizers = new OwnedCollection<IGestureRecognizer>(
            g => { if (g is Element e) e.Parent = this; },
            g => { if (g is Element e && e.Parent == this) e.Parent = null; }));

        internal override IEnumerable<Element> ContextChildren =>
            gestureRecognizers == null ? LogicalChildren : LogicalChildren.Concat(gestureRecognizers.OfType<Element>());
    }

    public partial interface IGestureRecognizer
    {
    }

    public partial class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public partial class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer), null);

        public event EventHandler Tapped;

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public void SendTapped(View sender)
        {
            var parameter = CommandParameter;
            if (Command != null && Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
            Tapped?.Invoke(sender, new TappedEventArgs(parameter));
        }
    }

    public partial class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) => Parameter = parameter;

        public object Parameter { get; }
    }
}
