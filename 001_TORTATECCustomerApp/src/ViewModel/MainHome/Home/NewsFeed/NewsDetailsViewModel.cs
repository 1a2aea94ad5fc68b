/*
 * Holds the title, date text, content, width and height of one news item, and each raises
 * PropertyChanged when set. Date is a plain string, so any formatting happens before assignment;
 * nothing here computes the size values.
 */
namespace TORTATEC.CustomerApp.ViewModel.MainHome.Home.NewsFeed
{
	public class NewsDetailsViewModel : BaseViewModel
    {
        #region Define

        private string _title;
        public string Title { get { return _title; } set { _title = value; OnPropertyChanged("Title"); } }
        
        private string _date;
        public string Date { get { return _date; } set { _date = value; OnPropertyChanged("Date"); } }
        
        private string _content;
        public string Content { get { return _content; } set { _content = value; OnPropertyChanged("Content"); } }

        private double _width;
        public double Width { get { return _width; } set { _width = value; OnPropertyChanged("Width"); } }
        
        private double _height;
        public double Height { get { return _height; } set { _height = value; OnPropertyChanged("Height"); } }

        #endregion
    }
}
