/*
 * A place with name, id, address, region Oids and coordinates; only PlaceAddress raises
 * PropertyChanged, so bound views see address edits but not other changes.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model
{
    public class PlaceModel : INotifyPropertyChanged
    {
        public string PlaceName { get; set; }
        public string PlaceId { get; set; }
        private string _placeAddress;
        public string PlaceAddress
        {
            get => _placeAddress;
            set
            {
                _placeAddress = value;
                // Fires on every set, even with an unchanged address.
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Null until assigned; nothing here creates the list.
        /// </summary>
        public List<string> ListRegionOid { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
