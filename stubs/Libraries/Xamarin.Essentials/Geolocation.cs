// Stand-in for Xamarin.Essentials: Location (with the haversine distance), Geolocation and its request type.
// The position is the stand-in phone's GPS fix (Phone.Location), null when there is none.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public enum GeolocationAccuracy
    {
        Default,
        Lowest,
        Low,
        Medium,
        High,
        Best
    }

    public class Location
    {
        const double EarthRadiusKm = 6371;

        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public static double CalculateDistance(double latitudeStart, double longitudeStart, Location locationEnd, DistanceUnits units)
        {
            return CalculateDistance(latitudeStart, longitudeStart, locationEnd.Latitude, locationEnd.Longitude, units);
        }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            return CalculateDistance(locationStart.Latitude, locationStart.Longitude, locationEnd.Latitude, locationEnd.Longitude, units);
        }

        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            double dLat = ToRadians(latitudeEnd - latitudeStart);
            double dLon = ToRadians(longitudeEnd - longitudeStart);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRadians(latitudeStart)) * Math.Cos(ToRadians(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double km = EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? km / 1.609344 : km;
        }

        static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"Latitude: {Latitude}, Longitude: {Longitude}");
        }
    }

    public class GeolocationRequest
    {
        public GeolocationRequest()
        {
        }

        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
            DesiredAccuracy = accuracy;
        }

        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(Fix());
        }

        /// <summary>
        /// Gives the same fix as GetLastKnownLocationAsync and makes no permission or feature check
        /// in this stub, whereas Xamarin.Essentials asks the platform for a new fix and can throw
        /// PermissionException or FeatureNotEnabledException.
        /// </summary>
        public static Task<Location> GetLocationAsync()
        {
            return Task.FromResult(Fix());
        }

        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            return Task.FromResult(Fix());
        }

        /// <summary>
        /// The request and the token are both ignored here, whereas Xamarin.Essentials uses them to
        /// set the accuracy and time limit of the platform request and to cancel it.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            return Task.FromResult(Fix());
        }

        static Location Fix()
        {
            var fix = Phone.Location;
            return fix == null ? null : new Location(fix.Latitude, fix.Longitude);
        }
    }
}
