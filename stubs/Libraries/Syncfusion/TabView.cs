// Stand-in for Syncfusion.XForms.TabView: SfTabView holding SfTabItems. Only the selected tab's Content is
// visible (IsVisible); SfTabItem.SendClicked() is a finger's tap on the tab's header.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public partial class TabItemCollection : ObservableCollection<SfTabItem>
    {
    }

    public partial class SelectionIndicatorSettings : BindableObject
    {
    }

    [ContentProperty("Items")]
    public partial class SfTabView : View
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfTabView)b).ShowSelected());

        /// <summary>
        /// The indicator settings are only stored; this stub draws no selection indicator and never
        /// reads them, unlike Syncfusion's SfTabView, which styles its indicator from them.
        /// </summary>
        public static readonly BindableProperty SelectionIndicatorSettingsProperty =
            BindableProperty.Create(nameof(SelectionIndicatorSettings), typeof(SelectionIndicatorSettings), typeof(SfTabView), null);

        public SfTabView()
        {
            Items = new TabItemCollection();
            Items.CollectionChanged += OnItemsChanged;
        }

        public TabItemCollection Items { get; }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public SelectionIndicatorSettings SelectionIndicatorSettings
        {
            get { return (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty); }
            set { SetValue(SelectionIndicatorSettingsProperty, value); }
        }

        public override IEnumerable<Element> LogicalChildren => Items;

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (SfTabItem item in e.OldItems)
                    item.Parent = null;
            if (e.NewItems != null)
                foreach (SfTabItem item in e.NewItems)
                    item.Parent = this;
            ShowSelected();
        }

        internal void ShowSelected()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Content != null)
                    Items[i].Content.IsVisible = i == SelectedIndex;
            }
        }
    }

    public partial class SfTabItem : View
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem), null);

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(SfTabItem), null, propertyChanged: OnContentChanged);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public override IEnumerable<Element> LogicalChildren
        {
            get
            {
                if (Content != null)
                    yield return Content;
            }
        }

        public void SendClicked()
        {
            if (Parent is SfTabView tabView)
                tabView.SelectedIndex = tabView.Items.IndexOf(this);
        }

        static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = (SfTabItem)bindable;
            if (oldValue is View oldContent)
                oldContent.Parent = null;
            if (newValue is View newContent)
                newContent.Parent = item;
            (item.Parent as SfTabView)?.ShowSelected();
        }
    }
}
