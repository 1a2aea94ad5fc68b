// Stand-in for the TORTATEC back end's fixed bus routes: the day's trips with their stops and times, a trip stop's detail,
// and the stations near a point. Trip and stop ids encode (date, route, departure, stop), so every day has its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Routing;

namespace Server
{
    public static partial class Program
    {
        private static Guid TripId(DateTime day, int route, int departure, int stop)
        {
            return Guid.Parse($"{day:yyyyMMdd}-{route:x4}-{departure:x4}-{stop:x4}-000000000000");
        }

        private static bool Decode(Guid id, out DateTime day, out int route, out int departure, out int stop)
        {
            string s = id.ToString();
            route = Convert.ToInt32(s.Substring(9, 4), 16);
            departure = Convert.ToInt32(s.Substring(14, 4), 16);
            stop = Convert.ToInt32(s.Substring(19, 4), 16);
            return DateTime.TryParseExact(s.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day)
                && s.EndsWith("000000000000") && route < S.Data.Routes.Count && departure < S.Data.Routes[route].Departures.Count
                && stop <= S.Data.Routes[route].Stops.Count;
        }

        private static DateTime Departure(DateTime day, int route, int departure)
        {
            return DateTime.SpecifyKind(day.Date, DateTimeKind.Unspecified).Add(TimeSpan.Parse(S.Data.Routes[route].Departures[departure], CultureInfo.InvariantCulture));
        }

        private static DateTime PickOn(DateTime day, int route, int departure, int stop)
        {
            return Departure(day, route, departure).AddMinutes(S.Data.Routes[route].Stops[stop].Offset);
        }

        private static object StopOf(DateTime day, int route, int departure, int stop)
        {
            SeedStop s = S.Data.Routes[route].Stops[stop];
            SeedStation station = S.Station(s.Station);
            DateTime pick = PickOn(day, route, departure, stop);
            List<string> regions = S.RegionsAt(station.Lat, station.Lng);
            return new
            {
                LocationOid = TripId(day, route, departure, stop + 1), LocationName = station.Name, Order = stop + 1, Status = pick < DateTime.Now,
                station.Address, PickOnTime = pick, WaitingTime = pick.AddMinutes(s.Wait), AddressLat = station.Lat, AddressLng = station.Lng,
                ListRegionOid = regions, RegionOid = regions.FirstOrDefault()
            };
        }

        private static void MapRoutes(RouteGroupBuilder anon)
        {
            Post<Req>(anon, "/Route/TripsInDate", (q, h) =>
            {
                DateTime day = q.RunningTime == default ? DateTime.Today : q.RunningTime.DateTime.Date;
                List<(DateTime Start, object Trip)> trips = new List<(DateTime, object)>();
                foreach ((SeedRoute route, int ri) in S.Data.Routes.Select((x, i) => (x, i)))
                {
                    for (int k = 0; k < route.Departures.Count; k++)
                    {
                        trips.Add((Departure(day, ri, k), new
                        {
                            TripOid = TripId(day, ri, k, 0), TripCode = route.Code + "-" + Departure(day, ri, k).ToString("HHmm"), TripName = route.Name,
                            StartOn = Departure(day, ri, k), EndOn = PickOn(day, ri, k, route.Stops.Count - 1),
                            Locations = route.Stops.Select((s, i) => StopOf(day, ri, k, i)).ToList()
                        }));
                    }
                }
                return Bare(new { Total = trips.Count, Data = trips.OrderBy(t => t.Start).Select(t => t.Trip).ToList() });
            });

            Get(anon, "/Route/Location/{oid}", h =>
            {
                if (!Guid.TryParse((string)h.Request.RouteValues["oid"], out Guid id) || !Decode(id, out DateTime day, out int ri, out int k, out int stop) || stop == 0)
                {
                    return Reply(Codes.NotFound, "Không tìm thấy thông tin tuyến này.", null, 404);
                }
                SeedRoute route = S.Data.Routes[ri];
                return Bare(new
                {
                    TripName = route.Name, RouteName = S.Station(route.Stops[stop - 1].Station).Name, Location = StopOf(day, ri, k, stop - 1),
                    NumOfEmptySeat = route.Capacity, Price = route.Price
                });
            });

            Post<Req>(anon, "/Route/NearbyStations", (q, h) =>
            {
                DateTime now = DateTime.Now;
                var stations = S.Data.Stations.Select(s => (Station: s, Distance: Math.Round(Store.Meters(q.Latitude, q.Longitude, s.Lat, s.Lng))))
                    .Where(x => x.Distance <= S.Data.Settings.NearbyRadiusMeters).OrderBy(x => x.Distance);
                return Ok(stations.Select(x => new
                {
                    LocationOid = Guid.Parse(x.Station.Oid), LocationName = x.Station.Name, x.Station.Address, x.Distance,
                    Position = new { Lat = x.Station.Lat, Lng = x.Station.Lng },
                    Routes = S.Data.Routes.SelectMany((route, ri) => route.Stops.Select((s, si) => (s, si)).Where(p => p.s.Station == x.Station.Oid)
                        .SelectMany(p => route.Departures.Select((_, k) => (k, Pick: PickOn(now, ri, k, p.si)))
                            .Where(t => t.Pick >= now).Take(3)
                            .Select(t => new
                            {
                                FixedRouteTripOid = TripId(now, ri, t.k, 0).ToString(), FixedRouteTripItenaryOid = TripId(now, ri, t.k, p.si + 1).ToString(),
                                FixedRouteOid = route.Oid, RouteName = route.Name, PickOnTime = t.Pick.ToString("HH:mm:ss"), NumOfEmptySeat = route.Capacity,
                                Price = (double)route.Price
                            })))
                        .OrderBy(t => t.PickOnTime).ToList()
                }).ToList());
            });
        }
    }
}
