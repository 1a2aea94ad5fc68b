/*
 * A trip summary in which only IsFavourite raises PropertyChanged, so views bound to the date,
 * type or endpoints will not see later changes.
 */
using System;
using TORTATEC.CustomerApp.Model.Enum;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace TORTATEC.CustomerApp.Model
{
    public class MyTripModel : INotifyPropertyChanged
    {
        private bool _isFavourite;
        public bool IsFavourite
        {
            get
            {
                return _isFavourite;
            }
            // CallerMemberName fills in "IsFavourite" here; the event fires on every set, even
            // with the same value.
            set
            {
                _isFavourite = value;
                OnPropertyChanged();
            }
        }
        public Guid TripGuid { get; set; }
        public DateTime DateStart { get; set; }
        public TripTypeEnum Type { get; set; }
        public string StartPoint { get; set; }
        public string DestionationPoint { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
