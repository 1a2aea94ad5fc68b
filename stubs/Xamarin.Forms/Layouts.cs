// Stand-in for Xamarin.Forms: layouts and containers (Layout, StackLayout, Grid, AbsoluteLayout, ContentView, Frame, ScrollView),
// CollectionView, BindableLayout and DataTemplate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public abstract partial class Layout : View
    {

        /// <summary>
        /// A plain property in this stub. Xamarin.Forms backs it with IsClippedToBoundsProperty, so
        /// bindings and styles can set it there but not here.
        /// </summary>
        public bool IsClippedToBounds { get; set; }
    }

    [ContentProperty("Children")]
    public abstract partial class Layout<T> : Layout where T : View
    {
        protected Layout() => Children = new OwnedCollection<T>(v => v.Parent = this, v => { if (v.Parent == this) v.Parent = null; });

        public IList<T> Children { get; }

        public override IEnumerable<Element> LogicalChildren => Children;


    }

    public partial class StackLayout : Layout<View>
    {

        /// <summary>
        /// Orientation and Spacing are plain properties here, while Xamarin.Forms backs them with
        /// bindable properties that bindings and styles can target.
        /// </summary>
        public StackOrientation Orientation { get; set; } = StackOrientation.Vertical;
        public double Spacing { get; set; } = 6d;
    }

    public partial class Grid : Layout<View>
    {
        /// <summary>
        /// No validateValue is passed, so this stub stores any int. Xamarin.Forms rejects a
        /// negative Row or Column, and a RowSpan or ColumnSpan below 1, with an ArgumentException.
        /// </summary>
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null,
            defaultValueCreator: b => new RowDefinitionCollection());
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null,
            defaultValueCreator: b => new ColumnDefinitionCollection());

        public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty); set => SetValue(RowDefinitionsProperty, value); }
        public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty); set => SetValue(ColumnDefinitionsProperty, value); }
        /// <summary>
        /// A plain property here, unlike the bindable ColumnSpacingProperty of Xamarin.Forms.
        /// </summary>
        public double ColumnSpacing { get; set; } = 6d;

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);
    }

    public partial class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public partial class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public partial class RowDefinitionCollection : Collection<RowDefinition>
    {
    }

    public partial class ColumnDefinitionCollection : Collection<ColumnDefinition>
    {
    }

    public partial class AbsoluteLayout : Layout<View>
    {
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, -1, -1));
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);

        public static Rectangle GetLayoutBounds(BindableObject bindable) => (Rectangle)bindable.GetValue(LayoutBoundsProperty);
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
    }

    public partial class TemplatedView : Layout
    {
    }

    [ContentProperty("Content")]
    public partial class ContentView : TemplatedView
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
            propertyChanged: (b, o, n) => ReparentChild(b, o, n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        public override IEnumerable<Element> LogicalChildren => Content == null ? Enumerable.Empty<Element>() : new Element[] { Content };
    }

    public partial class Frame : ContentView
    {
    }

    [ContentProperty("Content")]
    public partial class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null,
            propertyChanged: (b, o, n) => ReparentChild(b, o, n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        public override IEnumerable<Element> LogicalChildren => Content == null ? Enumerable.Empty<Element>() : new Element[] { Content };
    }

    public partial class DataTemplate : IDataTemplate
    {
        public DataTemplate()
        {
        }

        public DataTemplate(Func<object> loadTemplate) => LoadTemplate = loadTemplate;

        public DataTemplate(Type type) : this(() => Activator.CreateInstance(type))
        {
        }

        public Func<object> LoadTemplate { get; set; }

        /// <summary>
        /// Gives null when LoadTemplate is unset, where Xamarin.Forms throws
        /// InvalidOperationException. A template made with the parameterless constructor therefore
        /// reaches TemplatedItems.Insert as null, and the item shows as a Label of its text.
        /// </summary>
        public object CreateContent() => LoadTemplate?.Invoke();
    }

    // One view per item of a source list, built from a template, kept in step with INotifyCollectionChanged.
    internal sealed class TemplatedItems
    {
        readonly Action<int, View> inserted;
        readonly Action<View> removed;
        IEnumerable source;
        DataTemplate template;

        public TemplatedItems(Action<int, View> inserted, Action<View> removed)
        {
            this.inserted = inserted;
            this.removed = removed;
        }

        public List<View> Views { get; } = new List<View>();

        public void Reset(IEnumerable newSource, DataTemplate newTemplate)
        {
            if (source is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnCollectionChanged;
            }
            source = newSource;
            template = newTemplate;
            if (source is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnCollectionChanged;
            }
            Rebuild();
        }

        void Rebuild()
        {
            foreach (var view in Views.ToList())
            {
                Views.Remove(view);
                removed(view);
            }
            if (source != null)
            {
                foreach (var item in source.Cast<object>().ToList())
                {
                    Insert(Views.Count, item);
                }
            }
        }

        void Insert(int index, object item)
        {
            var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            Views.Insert(index, view);
            inserted(index, view);
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(Rebuild);
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0 && e.NewStartingIndex <= Views.Count)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    Insert(e.NewStartingIndex + i, e.NewItems[i]);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0 && e.OldStartingIndex + e.OldItems.Count <= Views.Count)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                {
                    var view = Views[e.OldStartingIndex];
                    Views.RemoveAt(e.OldStartingIndex);
                    removed(view);
                }
            }
            else
            {
                Rebuild();
            }
        }
    }

    public static partial class BindableLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(BindableLayout), null,
            propertyChanged: (b, o, n) => Update(b));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(BindableLayout), null,
            propertyChanged: (b, o, n) => Update(b));
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.CreateAttached("EmptyView", typeof(object), typeof(BindableLayout), null,
            propertyChanged: (b, o, n) => Update(b));

        static readonly ConditionalWeakTable<Layout<View>, Controller> controllers = new ConditionalWeakTable<Layout<View>, Controller>();

        public static IEnumerable GetItemsSource(BindableObject b) => (IEnumerable)b.GetValue(ItemsSourceProperty);
        public static void SetItemsSource(BindableObject b, IEnumerable value) => b.SetValue(ItemsSourceProperty, value);
        public static DataTemplate GetItemTemplate(BindableObject b) => (DataTemplate)b.GetValue(ItemTemplateProperty);
        public static void SetItemTemplate(BindableObject b, DataTemplate value) => b.SetValue(ItemTemplateProperty, value);
        public static object GetEmptyView(BindableObject b) => b.GetValue(EmptyViewProperty);
        public static void SetEmptyView(BindableObject b, object value) => b.SetValue(EmptyViewProperty, value);

        static void Update(BindableObject bindable)
        {
            if (bindable is Layout<View> layout)
            {
                controllers.GetValue(layout, l => new Controller(l)).Reset();
            }
        }

        sealed class Controller
        {
            readonly Layout<View> layout;
            readonly TemplatedItems items;
            View emptyView;

            public Controller(Layout<View> layout)
            {
                this.layout = layout;
                items = new TemplatedItems((i, v) => { HideEmptyView(); layout.Children.Insert(i, v); }, v => { layout.Children.Remove(v); ShowEmptyView(); });
            }

            public void Reset()
            {
                HideEmptyView();
                layout.Children.Clear();
                items.Reset(GetItemsSource(layout), GetItemTemplate(layout));
                ShowEmptyView();
            }

            void ShowEmptyView()
            {
                var empty = GetEmptyView(layout);
                if (items.Views.Count == 0 && emptyView == null && empty != null)
                {
                    emptyView = empty as View ?? new Label { Text = empty.ToString() };
                    layout.Children.Add(emptyView);
                }
            }

            void HideEmptyView()
            {
                if (emptyView != null)
                {
                    layout.Children.Remove(emptyView);
                    emptyView = null;
                }
            }
        }
    }

    public partial class ItemsView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).ResetItems());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).ResetItems());
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.Create(nameof(EmptyView), typeof(object), typeof(ItemsView), null,
            propertyChanged: (b, o, n) => ((ItemsView)b).UpdateEmptyView());

        /// <summary>
        /// A view is built and parented for every item as soon as ItemsSource or ItemTemplate
        /// changes. In Xamarin.Forms the platform renderer creates the CollectionView item views
        /// instead.
        /// </summary>
        readonly TemplatedItems items;
        View emptyView;

        public ItemsView()
        {
            items = new TemplatedItems((i, v) => { v.Parent = this; UpdateEmptyView(); }, v => { if (v.Parent == this) v.Parent = null; UpdateEmptyView(); });
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }

        // The views built for the items, in list order (the empty view when there are none).
        public override IEnumerable<Element> LogicalChildren => emptyView != null ? new Element[] { emptyView } : items.Views.ToArray();

        void ResetItems()
        {
            items.Reset(ItemsSource, ItemTemplate);
            UpdateEmptyView();
        }

        void UpdateEmptyView()
        {
            var wanted = items.Views.Count == 0 ? EmptyView : null;
            if (emptyView != null && (wanted == null || (wanted is View && wanted != emptyView)))
            {
                emptyView.Parent = null;
                emptyView = null;
            }
            if (wanted != null && emptyView == null)
            {
                emptyView = wanted as View ?? new Label { Text = wanted.ToString() };
                emptyView.Parent = this;
            }
        }
    }

    public partial class StructuredItemsView : ItemsView
    {

        public ItemSizingStrategy ItemSizingStrategy { get; set; } = ItemSizingStrategy.MeasureAllItems;
    }

    public partial class SelectableItemsView : StructuredItemsView
    {
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SelectableItemsView), SelectionMode.None);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SelectableItemsView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SelectableItemsView)b).OnSelectedItemChanged(o, n));
        public static readonly BindableProperty SelectionChangedCommandProperty = BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SelectableItemsView), null);
        public static readonly BindableProperty SelectionChangedCommandParameterProperty = BindableProperty.Create(nameof(SelectionChangedCommandParameter), typeof(object), typeof(SelectableItemsView), null);

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ICommand SelectionChangedCommand { get => (ICommand)GetValue(SelectionChangedCommandProperty); set => SetValue(SelectionChangedCommandProperty, value); }
        public object SelectionChangedCommandParameter { get => GetValue(SelectionChangedCommandParameterProperty); set => SetValue(SelectionChangedCommandParameterProperty, value); }

        void OnSelectedItemChanged(object oldValue, object newValue)
        {
            SelectionChangedCommand.ExecuteIfAllowed(SelectionChangedCommandParameter);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(
                oldValue == null ? new List<object>() : new List<object> { oldValue },
                newValue == null ? new List<object>() : new List<object> { newValue }));
        }
    }

    public partial class CollectionView : SelectableItemsView
    {
    }

    public partial class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IReadOnlyList<object> previousSelection, IReadOnlyList<object> currentSelection)
        {
            PreviousSelection = previousSelection;
            CurrentSelection = currentSelection;
        }

        public IReadOnlyList<object> PreviousSelection { get; }
        public IReadOnlyList<object> CurrentSelection { get; }
    }
}

namespace Xamarin.Forms.Internals
{
    public interface IDataTemplate
    {
        Func<object> LoadTemplate { get; set; }
    }
}
