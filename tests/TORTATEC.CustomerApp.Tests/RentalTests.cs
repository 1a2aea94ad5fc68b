using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Server;
using Stubs.Device;
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // Jobs 20-24: renting a bus from Home's rental entry, through the device against the server. A customer of its own
    // for each test, so no order of another test is in the way; places are picked on the map page near seeded places.
    [Collection("app")]
    public class RentalTests
    {
        /// <summary>
        /// Each is "latitude longitude" as the gps and maptap commands take it. BenThanh is the
        /// point Book uses, and Sala lies outside the operating area.
        /// </summary>
        const string BenThanh = "10.7725 106.698", Landmark81 = "10.8016 106.7145", Vincom = "10.7769 106.7009", Sala = "10.7716 106.7219";

        readonly ServerFixture server;

        public RentalTests(ServerFixture server)
        {
            this.server = server;
        }

        // A new customer logged in on a new phone whose GPS stands at Chợ Bến Thành, on RentBusPage.
        Handset RentBusPage(out Customer c)
        {
            // A fresh customer, so LastOrder sees only the orders this test makes.
            c = server.NewCustomer();
            var phone = server.Start();
            phone.Do("tap English");
            phone.Do("tap Log in");
            phone.Do("type \"Phone number\" " + c.Phone);
            phone.Do("type Password 123456");
            Assert.Contains(c.FullName, phone.Do("tap Log in"));
            // The GPS is set before the rental page opens, so a pickup picked without a map tap
            // lands at Chợ Bến Thành.
            phone.Do("gps " + BenThanh);
            Assert.Contains("RentBusPage", phone.Do("tap NorleVio electric car"));
            return phone;
        }

        // The map page opened by the pin, a tap on the map (none: where it opened), then its confirm button.
        static string PickOnMap(Handset phone, string pin, string at = null)
        {
            Assert.Contains("MapPage", phone.Do("tap " + pin));
            if (at != null)
            {
                // With no tap, the confirm button takes the point where the map opened.
                phone.Do("maptap " + at);
            }
            return phone.Do("tap Pick on the map");
        }

        static Order LastOrder(Customer c)
        {
            lock (Program.S)
            {
                // Null when the customer has not booked, which the refusal test relies on.
                return Program.S.Orders.LastOrDefault(o => o.CustomerOid == c.Oid);
            }
        }

        [Fact]
        public void BothPriceListsShowTheServersPricesAndBookingNeedsALogin()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                string stops = phone.Do("tap NorleVio electric car");
                Assert.Contains("\"• Trong khu Trung tâm:\"", stops);
                Assert.Contains("\"98,000 VNĐ\"", stops);
                // Changing the region replaces the price: 98,000 for the centre becomes 120,000
                // for centre to Bình Thạnh, and the old price must be gone.
                stops = phone.Do("pick pickerTo Bình Thạnh");
                Assert.Contains("\"• Trung tâm - Bình Thạnh:\"", stops);
                Assert.Contains("\"120,000 VNĐ\"", stops);
                Assert.DoesNotContain("98,000 VNĐ", stops);

                string hours = phone.Do("tap Sightseeing trip");
                Assert.Contains("\"Ban ngày\"", hours);
                Assert.Contains("\"300,000 VNĐ\"", hours);
                Assert.Contains("\"Ban đêm\"", hours);
                Assert.Contains("\"150,000 VNĐ\"", hours);
                // Next is refused until a customer is logged in.
                Assert.Contains("Please log in to use this feature", phone.Do("tap Next"));
            }
        }

        [Fact]
        public void RentByStopsBooksThePickupAndStopsWithTheRegionPrice()
        {
            using (var phone = RentBusPage(out Customer c))
            {
                Assert.Contains("RentBusForStation", phone.Do("tap Next"));
                // The name and phone entries start filled with the logged-in customer's and are
                // addressed by that text. The order must carry the typed passenger.
                phone.Do("type \"" + c.FullName + "\" Trần Văn Nam");
                phone.Do("type " + c.Phone + " 0912345678");
                Assert.Contains("Chợ Bến Thành", PickOnMap(phone, "pinmap.png"));
                // Landmark 81 as the first stop gives the centre to Bình Thạnh region price, which
                // the order keeps.
                Assert.Contains("\"120,000 VNĐ\"", PickOnMap(phone, "pinmap.png #2", Landmark81));
                phone.Do("tap Add stop");
                Assert.Contains("Vincom Center", PickOnMap(phone, "pinmap.png #3", Vincom));
                Assert.Contains("FindBusPage", phone.Do("tap Book your trip now"));

                var order = LastOrder(c);
                // 71 is the rent by stops; the rent by the hour books 70.
                Assert.Equal(71, order.ServiceType);
                Assert.Equal(120000, order.Price);
                // Only the text before the first comma is compared: "Landmark 81, 720A Điện Biên
                // Phủ…" gives "Landmark 81".
                Assert.Equal(new[] { "Chợ Bến Thành", "Landmark 81", "Vincom Center Đồng Khởi" }, order.Locations.Select(l => l.Address.Split(',')[0]));
                Assert.Equal(("Trần Văn Nam", "0912345678"), (order.PassengerInfo.UserName, order.PassengerInfo.ContactPhone));
            }
        }

        // RentBus_Clicked's checks, each answered in the notification popup: no pickup, no stop, a bad phone, no name.
        [Fact]
        public void RentByStopsRefusesNoPickupNoStopABadPhoneAndNoName()
        {
            using (var phone = RentBusPage(out Customer c))
            {
                phone.Do("tap Next");
                Assert.Contains("You have not entered a pick-up location", phone.Do("tap Book your trip now"));
                phone.Do("tap OK");
                PickOnMap(phone, "pinmap.png");
                Assert.Contains("Please enter at least one stop", phone.Do("tap Book your trip now"));
                phone.Do("tap OK");
                // "090123" is too short. The entry flags it at once, and booking refuses it as
                // well.
                Assert.Contains("#PhoneNotice \"Wrong format\"", phone.Do("type " + c.Phone + " 090123"));
                Assert.Contains("The phone number is in the wrong format", phone.Do("tap Book your trip now"));
                phone.Do("tap OK");
                // A type command with no text clears the name entry.
                phone.Do("type \"" + c.FullName + "\"");
                Assert.Contains("Full name cannot be empty", phone.Do("tap Book your trip now"));
                // None of the refusals may have created an order.
                Assert.Null(LastOrder(c));
            }
        }

        // A time set for the next day: the date label follows the arrow, an hour after the first offers all its minutes
        // (only the current hour starts a quarter of an hour on), and the order holds the day shown at that time. After
        // 21:30 fewer than two hours are left to offer, so the order then goes without a time.
        [Fact]
        public void RentByStopsBooksTheDayAndTimeSetOnTheForm()
        {
            using (var phone = RentBusPage(out Customer c))
            {
                phone.Do("tap Next");
                PickOnMap(phone, "pinmap.png");
                PickOnMap(phone, "pinmap.png #2", Landmark81);
                // Ticking the box shows the time fields dated today.
                DateTime today = ShownDate(phone.Do("toggle sfcheckbox"));
                DateTime day = ShownDate(phone.Do("tap numb_right.png"));
                Assert.Equal(today.AddDays(1), day);
                // Read from the page's own combo box on the UI thread, because the hours offered
                // depend on the current time.
                var hours = phone.OnUi(() => ((Syncfusion.XForms.ComboBox.SfComboBox)((Xamarin.Forms.Element)phone.App.MainPage.Navigation.NavigationStack.Last()).FindByName("HourComboBox")).DataSource.Cast<string>().ToList());
                if (hours.Count > 1)
                {
                    // The first hour is the current one, whose minutes start a quarter of an hour
                    // on. The second hour offers all minutes, 5 included.
                    phone.Do("pick HourComboBox " + hours[1]);
                    Assert.Contains("#MinuteComboBox \"5\"", phone.Do("pick MinuteComboBox 5"));
                }
                else
                {
                    // Unticked again, so the order goes without a time.
                    phone.Do("toggle sfcheckbox");
                }
                Assert.Contains("FindBusPage", phone.Do("tap Book your trip now"));
                // The next day plus the second hour plus 5 minutes: an hour "14" gives 14:05 on
                // that day. With no second hour, the order's time stays default.
                Assert.Equal(hours.Count > 1 ? day.AddHours(int.Parse(hours[1])).AddMinutes(5) : default, LastOrder(c).AppointmentTime);
            }
        }

        static DateTime ShownDate(string screen)
        {
            // Takes the text after the label's comma, made only of digits and slashes, and reads
            // it as day/month/year.
            return DateTime.ParseExact(Regex.Match(screen, "#timeLabel \"[^,]*, ([0-9/]+)\"").Groups[1].Value, "dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        // No time chosen (0 h 0 min) is refused; then a destination and 1 h 30 min book at the price the server holds.
        [Fact]
        public void RentByTheHourNeedsATimeAndBooksPickupDestinationAndEstimate()
        {
            using (var phone = RentBusPage(out Customer c))
            {
                phone.Do("tap Sightseeing trip");
                Assert.Contains("RentForHourPage", phone.Do("tap Next"));
                PickOnMap(phone, "pinmap.png");
                // A pickup with 0 h 0 min is refused before a destination is checked.
                Assert.Contains("You have not chosen an estimated time", phone.Do("tap Book your trip now"));
                phone.Do("tap OK");
                Assert.Contains("Landmark 81", PickOnMap(phone, "pinmap.png #2", Landmark81));
                phone.Do("pick pickerHour 1");
                string form = phone.Do("pick pickerMinute 30");
                Assert.Contains("FindBusPage", phone.Do("tap Book your trip now"));

                var order = LastOrder(c);
                Assert.Equal((70, 2, new TimeSpan(1, 30, 0)), (order.ServiceType, order.Locations.Count, order.Estimate));
                // The price booked must be the one the server computes, and the form must have
                // shown that same amount.
                Assert.Equal(order.ExpectedTotal, order.Price);
                Assert.Contains("\"" + order.Price.ToString("N0") + " VNĐ\"", form);
            }
        }

        [Fact]
        public void SearchRefusesAnAddressOutsideTheAreaAndSetsTheFoundPickup()
        {
            using (var phone = RentBusPage(out _))
            {
                phone.Do("tap Next");
                Assert.Contains("SearchLocationPage", phone.Do("tap pickupAddress"));
                phone.Do("type searchEntry Sala");
                // Sala lies outside the electric car area, so the search refuses it with a popup.
                Assert.Contains("The address you chose is outside the electric car area", phone.Do("tap Search #2"));
                phone.Do("tap OK");
                phone.Do("type searchEntry Bitexco");
                phone.Do("tap Search #2");
                string form = phone.Do("tap Bitexco Financial");
                Assert.Contains("#pickupAddress \"Bitexco Financial Tower, 2 Hải Triều", form);
            }
        }

        [Fact]
        public void MapPageRefusesAPointOutsideTheAreaAndSetsTheStop()
        {
            using (var phone = RentBusPage(out _))
            {
                phone.Do("tap Next");
                Assert.Contains("The location you chose is outside the operating area", PickOnMap(phone, "pinmap.png #2", Sala));
                phone.Do("tap OK");
                // With the GPS off, "Use my location" is refused, but a tap on the map still sets
                // the stop.
                phone.Do("gps off");
                Assert.Contains("Location is turned off on this device", phone.Do("tap Use my location"));
                phone.Do("tap OK");
                phone.Do("maptap " + Landmark81);
                string form = phone.Do("tap Pick on the map");
                Assert.Contains("RentBusForStation", form);
                Assert.Contains("Label \"Landmark 81, 720A Điện Biên Phủ", form);
            }
        }

        // A phone whose culture writes decimals with a comma: the map page still hands the map points with a dot.
        [Fact]
        public void MapPageMarksItsPlaceWithPointDecimalsOnACommaCulture()
        {
            using (var phone = RentBusPage(out _))
            {
                // vi-VN writes 10.7725 as "10,7725", so any culture-bound formatting would show up
                // in the scripts below.
                phone.OnUi(() => CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("vi-VN"));
                phone.Do("tap Next");
                Assert.Contains("MapPage", phone.Do("tap pinmap.png"));
                var webView = phone.OnUi(() => (Xamarin.Forms.WebView)((Xamarin.Forms.Page)phone.App.MainPage.Navigation.NavigationStack.Last()).FindByName("webView"));
                // Every script the page ran is joined, so the marker call may sit in any of them.
                Assert.Contains("newMarker(\"10.7725\",\"106.698\", \"marker\")", phone.OnUi(() => string.Join(";", webView.EvaluatedScripts)));
            }
        }

        // A server with no operating area yet: the map page opened at a position says so and closes its loading popup.
        [Fact]
        public void MapPageWithNoAreaSaysSoAndClosesItsLoading()
        {
            var regions = Program.S.Data.Regions;
            // Tests in the collection share the server, so the seed's regions are put back in
            // finally even when an assertion fails.
            Program.S.Data.Regions = new List<SeedRegion>();
            try
            {
                using (var phone = RentBusPage(out _))
                {
                    phone.Do("tap Next");
                    string map = phone.Do("tap pinmap.png");
                    Assert.Contains("outside the operating area", map);
                    // The loading popup must be closed on this path too, not only when a region is
                    // found.
                    Assert.DoesNotContain("LoadingPopup", map);
                }
            }
            finally
            {
                Program.S.Data.Regions = regions;
            }
        }
    }
}
