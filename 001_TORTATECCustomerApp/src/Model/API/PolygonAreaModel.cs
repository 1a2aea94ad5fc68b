using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    // An operating region: its id, its name and the polygon's vertices.
    public class PolygonAreaModel
    {
        public string Oid { get; set; }
        public string Name { get; set; }
        public List<LatLngModel> Data { get; set; }
    }
}
