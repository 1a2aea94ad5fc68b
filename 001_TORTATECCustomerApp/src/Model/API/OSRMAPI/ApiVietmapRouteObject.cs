/*
 * Route response with license, code and messages strings and a list of paths.
 */
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API.OSRMAPI
{
    public class ApiVietmapRouteObject
    {

        public string license { get; set; }
        public string code { get; set; }
        public string messages { get; set; }
        public List<VietMapRouteObject> paths { get; set; }


    }
}
