/*
 * Pairs a map coordinate with its address text; both start out null.
 */
using System.ComponentModel.DataAnnotations;

namespace TORTATEC.CustomerApp.Model.API
{
    public class AddressModel
    {
        public LatLngModel Position { get; set; }

        public string Address { get; set; }
    }
}
