/*
 * Covers Home's bus-routes tile, nearby stations, the map to a station and the news cards. Each
 * test starts a phone on a fresh data folder, switches to English and taps through screens by
 * their visible text. The expected values come from the server itself: route and station names are
 * read from the seed in `Program.S`, and the nearest station from the server's `NearbyStations`
 * route. That way the app's screens are compared with what the server actually holds.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Server;
using Stubs.Device;
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // Jobs 17, 18, 19, 34: Home's bus-routes tile (timetable, nearby station, map to a station) and its news cards.
    [Collection("app")]
    public class HomeEntriesTests
    {
        readonly ServerFixture server;

        public HomeEntriesTests(ServerFixture server)
        {
            this.server = server;
        }

        static string Day(int days)
        {
            // Uses the invariant culture and "dd/MM/yyyy", so the date text matches regardless of
            // the machine's culture.
            return DateTime.Today.AddDays(days).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        // From Home: the bus-routes tile, the first route of the seed in today's timetable, its second stop.
        static string OpenStop(Handset phone)
        {
            var route = Program.S.Data.Routes[0];
            phone.Do("tap Fixed-route trip");
            phone.Do("tap " + route.Name);
            // A stop holds a station reference, which `Program.S.Station` turns into the name
            // shown on screen. The callers tap English first, because `OpenStop` relies on English
            // labels.
            return phone.Do("tap " + Program.S.Station(route.Stops[1].Station).Name);
        }

        [Fact]
        public void BusRoutesShowTheDaysTimetableOtherDaysAndAStopsRoute()
        {
            var route = Program.S.Data.Routes[0];
            string stop = Program.S.Station(route.Stops[1].Station).Name;
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                string screen = phone.Do("tap Fixed-route trip");
                Assert.Contains("[page] BusRoutesPage", screen);
                Assert.Contains(Day(0), screen);
                Assert.Contains(route.Name, screen);
                // The right arrow moves the timetable one day forward and the left arrow moves it
                // back to today.
                Assert.Contains(Day(1), phone.Do("tap numb_right.png"));
                Assert.Contains(Day(0), phone.Do("tap numb_left.png"));
                phone.Do("tap " + route.Name);
                screen = phone.Do("tap " + stop);
                Assert.Contains("[page] RouteInformationPage", screen);
                // Screen text shows labels as `Label "text"`, so quoting the name matches a whole
                // label and not just part of one.
                Assert.Contains("Label \"" + stop + "\"", screen);
                Assert.Contains("Label \"" + route.Name + "\"", screen);
            }
        }

        [Fact]
        public void NearbyStationsShowTheNearestStationAndItsComingTrips()
        {
            // The same coordinates are passed to the phone's `gps` command below, so the app and
            // this direct call search from the same point.
            var body = new StringContent("{\"Latitude\":10.7725,\"Longitude\":106.698}", Encoding.UTF8, "application/json");
            // The first entry in `Data` is taken as the nearest station.
            var nearest = JObject.Parse(server.Http.PostAsync("api/Route/NearbyStations", body).Result.Content.ReadAsStringAsync().Result)["Data"][0];
            // When the station has no routes this is null, and the screen is then expected to say
            // "No trip found".
            var next = nearest["Routes"].FirstOrDefault();
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("gps 10.7725 106.698");
                phone.Do("tap Fixed-route trip");
                string screen = phone.Do("tap Nearby stations");
                Assert.Contains("Label \"" + (string)nearest["LocationName"] + "\"", screen);
                Assert.Contains(next == null ? "No trip found" : (string)next["RouteName"], screen);
            }
        }

        [Fact]
        public void MapToAStationShowsBothPinsAndTheRouteFromTheDirectionsService()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("gps 10.7725 106.698");
                OpenStop(phone);
                string screen = phone.Do("tap View directions");
                Assert.Contains("[page] RouteStationMapPage", screen);
                // Before directions are requested the map holds the two pins and no line; the tap
                // below must add exactly one route line.
                Assert.Contains("pins=2 lines=0", screen);
                Assert.Contains("pins=2 lines=1", phone.Do("tap Directions to the station"));
            }
        }

        [Fact]
        public void MapToAStationWithoutAGpsFixGivesItsMessage()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                // No `gps` command is sent here, so there is no fix.
                OpenStop(phone);
                string screen = phone.Do("tap View directions");
                // Without a fix the app stays on the stop's page and shows its message instead of
                // opening the map.
                Assert.Contains("[page] RouteInformationPage", screen);
                Assert.Contains("Location is turned off on this device", screen);
            }
        }

        [Fact]
        public void NewsCardsOpenTheirArticles()
        {
            string[] titles =
            {
                "Map 3D/360 - Khám phá TP.HCM như người bản địa",
                "Du lịch TP.HCM tăng trưởng vượt bậc, đạt mức cao nhất trong 5 năm qua",
                "Bò bía – món ăn hoài niệm tuổi thơ",
                "Đi đâu ăn ngon ở TP.HCM? Gọi ngay Tổng đài 1022-nhánh số 8"
            };
            using (var phone = server.Start())
            {
                // Tapping English returns the Home screen text, which the loop checks for each
                // title before tapping it.
                string home = phone.Do("tap English");
                foreach (string title in titles)
                {
                    Assert.Contains("Label \"" + title + "\"", home);
                    string screen = phone.Do("tap " + title);
                    Assert.Contains("[page] NewsDetailsPage", screen);
                    Assert.Contains("Label \"" + title + "\"", screen);
                    // Going back returns the Home screen again, so the next title is checked
                    // against fresh Home text.
                    home = phone.Do("back");
                }
            }
        }
    }
}
