/*
 * Search criteria for a trip: origin and destination as text plus the running time.
 */
using System;
namespace TORTATEC.CustomerApp.Model.API
{
    public class FindTripModel
    {
        public FindTripModel()
        {
        }

        public string From { get; set; }
        public string To { get; set; }
        public DateTime RunningTime { get; set; }
    }
}
