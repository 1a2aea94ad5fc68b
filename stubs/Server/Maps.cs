// Stand-in for the map services the app calls (VietMap autocomplete, search, place, reverse and route; Google Directions),
// answered from the data file's places; routes are encoded polylines through the given points.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static partial class Program
    {
        private static string Norm(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in (s ?? string.Empty).ToLowerInvariant().Replace('đ', 'd').Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(c);
                }
            }
            return sb.ToString().Trim();
        }

        private static string Display(SeedStation p)
        {
            return p.Name + ", " + p.Address;
        }

        // Places whose name or address holds every word of the text, the exact display first, then name prefixes.
        private static List<SeedStation> Search(string text)
        {
            string n = Norm(text);
            string[] words = n.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return new List<SeedStation>();
            }
            return S.Places.Where(p => words.All(w => Norm(Display(p)).Contains(w)))
                .OrderBy(p => Norm(Display(p)) == n ? 0 : Norm(p.Name).StartsWith(n) ? 1 : 2).ThenBy(p => p.Name).Take(10).ToList();
        }

        private static (SeedStation Place, double Meters) Nearest(double lat, double lng)
        {
            return S.Places.Select(p => (p, Store.Meters(lat, lng, p.Lat, p.Lng))).OrderBy(x => x.Item2).First();
        }

        private static object VietMapPlace(SeedStation p, double km)
        {
            return new { lat = p.Lat, lng = p.Lng, ref_id = p.Oid, distance = Math.Round(km, 3), address = p.Address, name = p.Name, display = Display(p), boundaries = new object[0] };
        }

        // "lat,lng" in invariant culture, or "10,77,106,69" as a comma-decimal culture writes it.
        private static (double Lat, double Lng)? Point(string text)
        {
            string[] p = (text ?? string.Empty).Split(',');
            if (p.Length == 4)
            {
                p = new[] { p[0] + "." + p[1], p[2] + "." + p[3] };
            }
            if (p.Length != 2 || !double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double a) || !double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double b))
            {
                return null;
            }
            return (a, b);
        }

        // Google's encoded polyline algorithm (precision 1e5).
        private static string Encode(List<(double Lat, double Lng)> points)
        {
            StringBuilder sb = new StringBuilder();
            long lastLat = 0, lastLng = 0;
            foreach ((double Lat, double Lng) p in points)
            {
                long lat = (long)Math.Round(p.Lat * 1e5), lng = (long)Math.Round(p.Lng * 1e5);
                foreach (long delta in new[] { lat - lastLat, lng - lastLng })
                {
                    long v = delta < 0 ? ~(delta << 1) : delta << 1;
                    while (v >= 0x20)
                    {
                        sb.Append((char)((0x20 | (v & 0x1f)) + 63));
                        v >>= 5;
                    }
                    sb.Append((char)(v + 63));
                }
                lastLat = lat;
                lastLng = lng;
            }
            return sb.ToString();
        }

        private static double Length(List<(double Lat, double Lng)> points)
        {
            return Math.Round(points.Zip(points.Skip(1), (a, b) => Store.Meters(a.Lat, a.Lng, b.Lat, b.Lng)).Sum());
        }

        private static double Seconds(double meters)
        {
            return Math.Round(meters / (S.Data.Settings.SpeedKmh / 3.6));
        }

        private static object LatLng((double Lat, double Lng) p)
        {
            return new { lat = p.Lat, lng = p.Lng };
        }

        private static void MapMaps(WebApplication app)
        {
            foreach (string kind in new[] { "autocomplete", "search" })
            {
                app.MapGet("/vietmap/" + kind + "/v3", (HttpRequest r) => Bare(Search(r.Query["text"]).Select(p => VietMapPlace(p, 0))));
            }

            app.MapGet("/vietmap/place/v3", (HttpRequest r) =>
            {
                SeedStation p = S.Places.FirstOrDefault(x => x.Oid == r.Query["refid"]);
                return p == null ? Bare(new { code = "NOT_FOUND", message = "Không tìm thấy địa điểm" }, 404) : Bare(VietMapPlace(p, 0));
            });

            app.MapGet("/vietmap/reverse/v3", (HttpRequest r) =>
            {
                (double Lat, double Lng)? at = Point(r.Query["lat"] + "," + r.Query["lng"]);
                if (at == null)
                {
                    return Bare(new object[0]);
                }
                (SeedStation place, double meters) = Nearest(at.Value.Lat, at.Value.Lng);
                return Bare(meters <= S.Data.Settings.ReverseRadiusMeters ? new[] { VietMapPlace(place, meters / 1000) } : new object[0]);
            });

            app.MapGet("/vietmap/route", (HttpRequest r) =>
            {
                List<(double Lat, double Lng)> points = r.Query["point"].Select(p => Point(p)).Where(p => p != null).Select(p => p.Value).ToList();
                if (points.Count < 2)
                {
                    return Bare(new { license = "TORTATEC stand-in", code = "INVALID_REQUEST", messages = "Cần ít nhất hai điểm", paths = new object[0] });
                }
                // The distance adds straight legs between consecutive points, and the time assumes
                // the fixed speed setting and is given in milliseconds, whereas the VietMap route
                // service measures both along roads.
                double meters = Length(points);
                return Bare(new
                {
                    license = "TORTATEC stand-in", code = "OK", messages = (string)null,
                    paths = new[] { new { distance = meters, weight = meters, time = Seconds(meters) * 1000, points = Encode(points) } }
                });
            });

            app.MapGet("/google/directions/json", (HttpRequest r) =>
            {
                (double Lat, double Lng)? from = Point(r.Query["origin"]), to = Point(r.Query["destination"]);
                if (from == null || to == null)
                {
                    return Bare(new { status = "INVALID_REQUEST", routes = new object[0] });
                }
                (double Lat, double Lng) a = from.Value, b = to.Value;
                object bounds = new { northeast = LatLng((Math.Max(a.Lat, b.Lat), Math.Max(a.Lng, b.Lng))), southwest = LatLng((Math.Min(a.Lat, b.Lat), Math.Min(a.Lng, b.Lng))) };
                // Each route carries only bounds and an overview polyline straight from origin to
                // destination, whereas the Google Directions API also returns legs with distance,
                // duration and steps.
                return Bare(new { status = "OK", routes = new[] { new { bounds, overview_polyline = new { points = Encode(new List<(double, double)> { a, b }) } } } });
            });
        }
    }
}
