/*
 * A latitude/longitude pair of doubles that can only be constructed with both values given.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace TORTATEC.CustomerApp.Model.API
{
    public class LatLngModel
    {
        /// <summary>
        /// The DefaultValue attributes below are metadata only and assign nothing; this constructor
        /// is what sets both coordinates.
        /// </summary>
        public LatLngModel(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        /// <summary>
        /// Vỹ độ
        /// </summary>
        [Required]
        [DefaultValue(10.779218995317315)]
        public double Lat { get; set; }

        /// <summary>
        /// kinh độ
        /// </summary>
        [Required]
        [DefaultValue(106.665477794021)]
        public double Lng { get; set; }
    }
}
