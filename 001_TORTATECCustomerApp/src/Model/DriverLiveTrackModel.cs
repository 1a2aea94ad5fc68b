/*
 * A latitude/longitude pair of doubles, both zero until set.
 */
namespace TORTATEC.CustomerApp.Model
{
    public class DriverLiveTrackModel
    {
        public DriverLiveTrackModel()
        {
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
