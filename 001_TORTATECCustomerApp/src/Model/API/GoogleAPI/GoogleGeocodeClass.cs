/*
 * Deserialisation target for a Google Geocoding reply. The property names are lower case with
 * underscores because they must match the JSON field names. Each result keeps its address text,
 * place id, point and viewport.
 */
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API.GoogleAPI
{
    // Google Geocoding response.
    public class GoogleGeocodeClass
    {
        public List<GoogleGeocodeResult> results { get; set; }
        public string status { get; set; }
    }

    public class GoogleGeocodeResult
    {
        public string formatted_address { get; set; }
        public string place_id { get; set; }
        public GoogleGeometry geometry { get; set; }
    }

    public class GoogleGeometry
    {
        public GoogleLocation location { get; set; }
        public Bounds viewport { get; set; }
    }

    public class GoogleLocation
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
