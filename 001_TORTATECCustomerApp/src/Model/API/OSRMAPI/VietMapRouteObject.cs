/*
 * One path: distance, weight and time as doubles, with its points as a single string.
 */
namespace TORTATEC.CustomerApp.Model.API.OSRMAPI
{
    public class VietMapRouteObject
    {
        public double distance { get; set; }
        public double weight { get; set; }
        public double time { get; set; }
        public string points { get; set; }
    }
}
