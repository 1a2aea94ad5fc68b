/*
 * Route response: a status code string and a list of RouteObject entries.
 */
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API.OSRMAPI
{
    public class ApiRouteObject
    {
        public string code { get; set; }
        public List<RouteObject> routes { get; set; }
    }
}
