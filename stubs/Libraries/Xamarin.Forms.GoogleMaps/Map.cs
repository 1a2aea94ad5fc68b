// Stand-in for Xamarin.Forms.GoogleMaps: the map control and the value types the app uses.
// Nothing is drawn; the map keeps its pins, polylines and last region so a device can list them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public partial class Map : View
    {
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            // The region becomes VisibleRegion at once and animate is ignored, whereas in
            // Xamarin.Forms.GoogleMaps the renderer updates VisibleRegion after the camera has
            // moved.
            VisibleRegion = mapSpan;
        }
    }

    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public bool Equals(Position other)
        {
            return Latitude == other.Latitude && Longitude == other.Longitude;
        }

        public override bool Equals(object obj)
        {
            return obj is Position other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Latitude, Longitude);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"{Latitude},{Longitude}");
        }

        public static bool operator ==(Position left, Position right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Position left, Position right)
        {
            return !left.Equals(right);
        }
    }

    public enum PinType
    {
        Generic,
        Place,
        SavedPin,
        SearchResult
    }

    public partial class Pin
    {
        public PinType Type { get; set; }

        public Position Position { get; set; }

        public string Label { get; set; }

        public string Address { get; set; }

        public BitmapDescriptor Icon { get; set; }
    }

    public partial class Polyline
    {
        public IList<Position> Positions { get; } = new List<Position>();
    }

    public partial class BitmapDescriptor
    {
        public string Id { get; set; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName)
        {
            return new BitmapDescriptor { Id = bundleName };
        }
    }

    public struct Distance
    {
        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers => Meters / 1000;

        public static Distance FromMeters(double meters)
        {
            return new Distance(meters);
        }
    }

    public partial class MapSpan
    {
        /// <summary>
        /// Keeps the center and radius just as given, whereas the Xamarin.Forms.GoogleMaps MapSpan
        /// is built from a center and latitude and longitude degree spans, and FromCenterAndRadius
        /// converts the radius into those spans.
        /// </summary>
        public MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }

        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            return new MapSpan(center, radius);
        }
    }
}
