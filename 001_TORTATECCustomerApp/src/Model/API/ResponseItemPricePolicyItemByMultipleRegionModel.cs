using System;
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    // A time window of the region-to-region price policy and its price items.
    public class ResponseItemPricePolicyItemByMultipleRegionModel
    {
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public List<ResponsePricePolicyItemByMultipleRegionModel> Policy { get; set; }
    }
}
