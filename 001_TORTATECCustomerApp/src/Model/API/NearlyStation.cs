/*
 * A station near a point, with its distance, position and the routes serving it, plus a response
 * envelope carrying a list of such stations.
 */
using System;
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    public class NearlyStation
    {
        public Guid LocationOid { get; set; }
        public string LocationName { get; set; }
        public string Address { get; set; }
        public double Distance { get; set; }

        public LatLngModel Position { get; set; }

        public List<StationRouteModel> Routes { get; set; }

    }

    /// <summary>
    /// Repeats ApiResult's fields but types Data as a station list, so no cast is needed.
    /// </summary>
    public class NearlyStationModelListApiResultModel
    {
        public int ErrorCode { get; set; }
        public string Oid { get; set; }
        public string Message { get; set; }
        public string MessageReason { get; set; }
        public List<NearlyStation> Data { get; set; }

    }
}
