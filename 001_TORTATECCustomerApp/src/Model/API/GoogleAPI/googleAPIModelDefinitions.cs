/*
 * Describes a rectangular area by its northeast and southwest corners, each a lat/lng pair of
 * doubles.
 */
namespace TORTATEC.CustomerApp.Model.API.GoogleAPI
{
    public class Northeast
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Bounds
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }
}
