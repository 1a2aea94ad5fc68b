// Stand-in for Xamarin.CommunityToolkit.ObjectModel: ObservableRangeCollection<T>, whose range operations
// raise one Reset.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public partial class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> collection)
        {
            CheckReentrancy();
            foreach (var item in collection)
                Items.Add(item);
            // Always one Reset, even when nothing was added. The library's AddRange defaults to a
            // single Add event carrying the new items.
            RaiseReset();
        }

        public void ReplaceRange(IEnumerable<T> collection)
        {
            CheckReentrancy();
            Items.Clear();
            foreach (var item in collection)
                Items.Add(item);
            RaiseReset();
        }

        void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
