// Stand-in for Syncfusion.DataSource.Extensions: the ToObservableCollection() extension.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Syncfusion.DataSource.Extensions
{
    public static class DataSourceExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
