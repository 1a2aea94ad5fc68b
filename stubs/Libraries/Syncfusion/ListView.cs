// Stand-in for Syncfusion.ListView.XForms: SfListView builds one view per item from ItemTemplate (BindingContext =
// the item, Parent = the list), rebuilt when the source or template changes or the source raises CollectionChanged.
// Setting SelectedItem (what a finger's tap on an item does) raises ItemTapped and SelectionChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum SelectionMode
    {
        None,
        Single,
        SingleDeselect,
        Multiple
    }

    public enum AutoFitMode
    {
        None,
        Height,
        DynamicHeight
    }

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public ItemSelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IList<object> AddedItems { get; }

        public IList<object> RemovedItems { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    public partial class SfListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).Rebuild());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

        /// <summary>
        /// SelectionMode is stored but never read by this stub, so it never limits selection,
        /// whereas Syncfusion's SfListView lets a tap select nothing under None and several items
        /// under Multiple.
        /// </summary>
        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), SelectionMode.Single);

        public static readonly BindableProperty AutoFitModeProperty =
            BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None);

        public static readonly BindableProperty IsScrollingEnabledProperty =
            BindableProperty.Create(nameof(IsScrollingEnabled), typeof(bool), typeof(SfListView), true);

        readonly List<View> itemViews = new List<View>();

        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public AutoFitMode AutoFitMode
        {
            get { return (AutoFitMode)GetValue(AutoFitModeProperty); }
            set { SetValue(AutoFitModeProperty, value); }
        }

        public bool IsScrollingEnabled
        {
            get { return (bool)GetValue(IsScrollingEnabledProperty); }
            set { SetValue(IsScrollingEnabledProperty, value); }
        }

        public override IEnumerable<Element> LogicalChildren => itemViews;

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (SfListView)bindable;
            if (oldValue is INotifyCollectionChanged oldSource)
                oldSource.CollectionChanged -= list.OnSourceCollectionChanged;
            if (newValue is INotifyCollectionChanged newSource)
                newSource.CollectionChanged += list.OnSourceCollectionChanged;
            list.OnSourceCollectionChanged(null, null);
        }

        static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (SfListView)bindable;
            // Any non-null SelectedItem raises ItemTapped here, even when set from code or through
            // a binding; in Syncfusion's SfListView, ItemTapped comes only from a touch on an
            // item.
            if (newValue != null)
                list.ItemTapped?.Invoke(list, new ItemTappedEventArgs(newValue));
            var added = newValue == null ? new List<object>() : new List<object> { newValue };
            var removed = oldValue == null ? new List<object>() : new List<object> { oldValue };
            list.SelectionChanged?.Invoke(list, new ItemSelectionChangedEventArgs(added, removed));
        }

        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(Rebuild);
            else
                Rebuild();
        }

        void Rebuild()
        {
            foreach (var view in itemViews)
                view.Parent = null;
            itemViews.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            // A view is made for every item at once, and every change rebuilds them all, whereas
            // Syncfusion's SfListView creates views only for the items in sight and reuses them as
            // it scrolls.
            foreach (var item in ItemsSource.Cast<object>().ToList())
            {
                if (ItemTemplate.CreateContent() is View view)
                {
                    view.BindingContext = item;
                    view.Parent = this;
                    itemViews.Add(view);
                }
            }
        }
    }
}
