/*
 * Deserialisation target for a Google Directions reply. Each route keeps only its bounds and its
 * encoded overview polyline, the format LocalServices.FnDecodePolylinePoints turns into positions.
 */
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API.GoogleAPI
{
    // Google Directions response; Bounds, Northeast and Southwest are in googleAPIModelDefinitions.cs.
    public class GoogleDirectionClass
    {
        public List<GoogleRoute> routes { get; set; }
        public string status { get; set; }
    }

    public class GoogleRoute
    {
        public Bounds bounds { get; set; }
        public GoogleOverviewPolyline overview_polyline { get; set; }
    }

    public class GoogleOverviewPolyline
    {
        public string points { get; set; }
    }
}
