// Stand-in for Syncfusion.XForms.ComboBox: SfComboBox with its data source, display member and selection.
// SelectedItem and SelectedIndex follow each other; Text shows the selected item; a change raises SelectionChanged.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public partial class SfComboBox : View
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox), null, propertyChanged: (b, o, n) => ((SfComboBox)b).SyncIndex());

        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(SfComboBox), null, propertyChanged: (b, o, n) => ((SfComboBox)b).SyncText());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), null, BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfComboBox), -1, BindingMode.TwoWay, propertyChanged: OnSelectedIndexChanged);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfComboBox), null);

        bool syncingIndex;

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        // The text shown for an item of DataSource.
        public string DisplayText(object item)
        {
            if (item == null)
                return null;
            if (string.IsNullOrEmpty(DisplayMemberPath))
                return item.ToString();
            return item.GetType().GetProperty(DisplayMemberPath)?.GetValue(item)?.ToString();
        }

        static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var comboBox = (SfComboBox)bindable;
            comboBox.SyncIndex();
            comboBox.SyncText();
            comboBox.SelectionChanged?.Invoke(comboBox, new SelectionChangedEventArgs(newValue));
        }

        static void OnSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var comboBox = (SfComboBox)bindable;
            if (comboBox.syncingIndex)
                return;
            int index = (int)newValue;
            object item = null;
            if (index >= 0 && comboBox.DataSource != null)
            {
                foreach (var candidate in comboBox.DataSource)
                {
                    if (index-- == 0)
                    {
                        item = candidate;
                        break;
                    }
                }
            }
            comboBox.SelectedItem = item;
        }

        void SyncIndex()
        {
            int index = -1;
            if (SelectedItem != null && DataSource != null)
            {
                int i = 0;
                foreach (var candidate in DataSource)
                {
                    if (Equals(candidate, SelectedItem))
                    {
                        index = i;
                        break;
                    }
                    i++;
                }
            }
            syncingIndex = true;
            SelectedIndex = index;
            syncingIndex = false;
        }

        void SyncText()
        {
            Text = DisplayText(SelectedItem);
        }
    }
}
