/*
 * One autocomplete suggestion: coordinates, reference id, distance, three text forms of the place
 * (address, name, display), and its boundary list.
 */
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API.OSRMAPI
{
    public class ApiVietMapAutoCompleteClass
    {

        public double lat { get; set; }
        public double lng { get; set; }
        public string ref_id { get; set; }
        public double distance { get; set; }
        public string address { get; set; }
        public string name { get; set; }
        public string display { get; set; }
        public List<ApiVietMapBoundary> boundaries { get; set; }
    }
}
