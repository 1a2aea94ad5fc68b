/*
 * Supplies the trip history list and a command that flips a trip's favourite flag. The constructor
 * fills AllTrips with fixed entries and wires TapCommand to FavouriteTapped, so both are ready
 * before the view binds to them.
 */
using TORTATEC.CustomerApp.Model;
using Syncfusion.ListView.XForms;
using TORTATEC.CustomerApp.Resources;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;


namespace TORTATEC.CustomerApp.ViewModel.Account.MyTrips
{
    public class MyTripsViewModel : BaseViewModel
    {
        ObservableCollection<MyTripModel> _allTrips;
        public MyTripsViewModel()
        {
            // Five entries are dated one to five days before the current time and share the same
            // start and destination. The second and fourth start as favourites.
            AllTrips = new ObservableCollection<MyTripModel>()
            {
                new MyTripModel()
                {
                    DateStart = DateTime.Now.AddDays(-1),
                    StartPoint = "Bến xe Quận 7",
                    DestionationPoint = "Bến xe Quận 1",
                },
                new MyTripModel()
                {
                    DateStart = DateTime.Now.AddDays(-2),
                    StartPoint = "Bến xe Quận 7",
                    DestionationPoint = "Bến xe Quận 1",
                    IsFavourite = true,
                },
                new MyTripModel()
                {
                    DateStart = DateTime.Now.AddDays(-3),
                    StartPoint = "Bến xe Quận 7",
                    DestionationPoint = "Bến xe Quận 1",
                },
                new MyTripModel()
                {
                    DateStart = DateTime.Now.AddDays(-4),
                    StartPoint = "Bến xe Quận 7",
                    DestionationPoint = "Bến xe Quận 1",
                    IsFavourite = true,
                },
                new MyTripModel()
                {
                    DateStart = DateTime.Now.AddDays(-5),
                    StartPoint = "Bến xe Quận 7",
                    DestionationPoint = "Bến xe Quận 1",  
                }
            };

            TapCommand = new Command<object>(FavouriteTapped);
        }

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged. Adding or removing items raises
        /// the collection's own change events instead.
        /// </summary>
        public ObservableCollection<MyTripModel> AllTrips
        {
            get => _allTrips;
            set
            {
                _allTrips = value;
                OnPropertyChanged(nameof(AllTrips));
            }
        }

        /// <summary>
        /// The command parameter must be a MyTripModel. Each tap inverts IsFavourite, so two taps
        /// on the same trip restore its flag.
        /// </summary>
        private void FavouriteTapped(object obj)
        {
            MyTripModel myTrip = obj as MyTripModel;
            myTrip.IsFavourite = !myTrip.IsFavourite;
        }

        /// <summary>
        /// Set once in the constructor to run FavouriteTapped.
        /// </summary>
        public Command<object> TapCommand { get; set; }
    }
}
