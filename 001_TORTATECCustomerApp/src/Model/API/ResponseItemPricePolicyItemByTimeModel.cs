using System;
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    // A time window of a price policy and its price items.
    public class ResponseItemPricePolicyItemByTimeModel
    {
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public List<ResponsePricePolicyItemByTimeModel> Policy { get; set; }
    }
}
