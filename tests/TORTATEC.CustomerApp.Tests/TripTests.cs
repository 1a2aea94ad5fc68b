/*
 * Follows one order per test from booking to its end. `Booked` saves a login, books through the
 * server, optionally alters the order, and starts the phone. `Operator` then plays the driver by
 * posting an action keyed on the customer's phone number and waits until the expected text shows.
 * `OrderOf` reads the server's record to check the status the phone should reflect. Steps run in
 * order, with the phone's dialog dismissed before the next action.
 */
using System;
using System.Globalization;
using System.Linq;
using Server;
using Stubs.Device;
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // Jobs 25, 27, 28, 29: an order's life after booking, each with a customer of its own whose order is booked
    // through the server's routes; the operator calls play the driver.
    [Collection("app")]
    public class TripTests
    {
        readonly ServerFixture server;

        public TripTests(ServerFixture server)
        {
            this.server = server;
        }

        // A saved login, an order booked through the server's routes, then a start: Home's panel shows the order.
        Handset Booked(Customer c, Action change = null)
        {
            string data = server.SavedLogin(c);
            server.Book(c);
            // The optional change runs after booking but before start, so the app reads the
            // altered order when it loads.
            change?.Invoke();
            var phone = server.Start(data);
            // This fails early if Home lacks the waiting-order panel, before any operator step
            // runs.
            Assert.Contains("Finding a driver", phone.Screen());
            return phone;
        }

        // The driver's side does an action on the customer's order; the screen once the text shows on the phone.
        string Operator(Handset phone, Customer c, string action, string shows)
        {
            server.Operator(action + "?phone=" + c.Phone);
            // On timeout, the failure message carries the action, the awaited text and the whole
            // screen.
            Assert.True(phone.WaitFor(shows), action + ": " + shows + " did not show\n" + phone.Screen());
            return phone.Screen();
        }

        /// <summary>
        /// This returns the customer's latest order under the lock; `Last` throws if the customer
        /// has none.
        /// </summary>
        static Order OrderOf(Customer c)
        {
            lock (Program.S)
            {
                return Program.S.Orders.Last(o => o.CustomerOid == c.Oid);
            }
        }

        [Fact]
        public void CancelWhileWaitingLeavesHomeIdleAndANewRentalStarts()
        {
            var c = server.NewCustomer();
            using (var phone = Booked(c))
            {
                Assert.Contains("[page] FindBusPage", phone.Do("tap Finding a driver"));
                phone.Do("tap Cancel");
                // "Plans changed" is the text the later check expects as the order's
                // `CancelReason`.
                phone.Do("type \"I changed my mind\" Plans changed");
                Assert.Contains("Do you really want to cancel the trip?", phone.Do("tap Yes"));
                // The first Yes brings up the confirmation, and `alert Yes` answers it, which
                // cancels and returns Home.
                string home = phone.Do("alert Yes");
                Assert.Contains("[page] MainPage", home);
                Assert.DoesNotContain("Finding a driver", home);
                Assert.DoesNotContain("[popup]", home);
                Assert.Equal((9, "Plans changed"), (OrderOf(c).Status, OrderOf(c).CancelReason));
                // A new rental opens right after the cancel, so nothing of the old order blocks
                // booking.
                Assert.Contains("[page] RentBusPage", phone.Do("tap NorleVio electric car"));
            }
        }

        [Fact]
        public void DriverAcceptsAndTheTripPageFollowsEachStep()
        {
            var c = server.NewCustomer();
            // The stop is added before the start, so the trip page's Stops list must contain it.
            using (var phone = Booked(c, () => OrderOf(c).Locations.Add(new Stop { Order = 1, Address = "Nhà thờ Đức Bà", AddressLat = 10.7798, AddressLng = 106.699 })))
            {
                string trip = Operator(phone, c, "accept", "A driver has been found");
                Assert.Contains("[page] BookCarPage", trip);
                var driver = OrderOf(c).Driver;
                Assert.Contains(driver.Name, trip);
                Assert.Contains(driver.Plate, trip);
                phone.Do("tap OK");
                Assert.Contains("Nhà thờ Đức Bà", phone.Do("tap Stops"));
                phone.Do("tap OK");
                // The step waits for the dialog's `#contentLabel`, then checks the state label
                // behind it.
                Assert.Contains("#stateLabel \"The driver has arrived at the pick-up point\"", Operator(phone, c, "arrived", "#contentLabel"));
                phone.Do("tap OK");
                Assert.Contains("#stateLabel \"Going to the next stop\"", Operator(phone, c, "onboard", "Your trip has started"));
                phone.Do("tap OK");
                Assert.Contains("#stateLabel \"Arrived at the stop\"", Operator(phone, c, "stopreached", "Đã đến điểm dừng 1"));
                phone.Do("tap OK");
                Operator(phone, c, "continue", "#stateLabel \"Going to the next stop\"");
                lock (Program.S)
                {
                    OrderOf(c).Status = 9; // gone, so the driver is free for other tests
                }
            }
        }

        [Fact]
        public void CompletedTripShowsTheBillAndPaymentReturnsHome()
        {
            var c = server.NewCustomer();
            using (var phone = Booked(c))
            {
                // These three steps bring the order on board, with each step's dialog dismissed
                // before the next.
                foreach (var (action, shows) in new[] { ("accept", "A driver has been found"), ("arrived", "#contentLabel"), ("onboard", "Your trip has started") })
                {
                    Operator(phone, c, action, shows);
                    phone.Do("tap OK");
                }
                string bill = Operator(phone, c, "complete", "[page] PaymentForHourPage");
                // The total must match a minutes-and-seconds value starting 00:00, so the test
                // trip runs under a minute.
                Assert.Matches("Label \"Total time\"\\s+Label \"00:00:\\d\\d\"", bill);
                // The total is formatted with invariant N0, for example 150000 gives "150,000
                // VNĐ".
                Assert.Contains("\"" + OrderOf(c).Total.ToString("N0", CultureInfo.InvariantCulture) + " VNĐ\"", bill);
                // Each usage row (order, From, start, To, end; then duration and price) lies on one line.
                var rows = phone.OnUi(() => ((Xamarin.Forms.StackLayout)((Xamarin.Forms.Page)phone.App.MainPage.Navigation.NavigationStack.Last()).FindByName("billingDetail")).Children
                    .SelectMany(item => ((Xamarin.Forms.StackLayout)item).Children.Select(row => ((Xamarin.Forms.StackLayout)row).Orientation)).ToList());
                // Without this check, `Assert.All` would pass on an empty bill.
                Assert.NotEmpty(rows);
                Assert.All(rows, orientation => Assert.Equal(Xamarin.Forms.StackOrientation.Horizontal, orientation));
                phone.Do("tap OK");
                // Back does not leave the bill while it is unpaid.
                Assert.Contains("[page] PaymentForHourPage", phone.Do("back"));
                string home = Operator(phone, c, "paid", "Payment confirmed");
                Assert.Contains("[page] MainPage", home);
                Assert.DoesNotContain("Electric car rental by hour", home);
                // After "paid", the server holds status 6 for the order.
                Assert.Equal(6, OrderOf(c).Status);
            }
        }

        [Fact]
        public void RejectedOrderShowsOnHomeAndANewBookingStarts()
        {
            var c = server.NewCustomer();
            using (var phone = Booked(c))
            {
                Operator(phone, c, "reject", "Your order has been cancelled");
                // After the rejection dialog, Home shows a "Trip rejected" entry.
                Assert.Contains("Trip rejected", phone.Do("tap OK"));
                Assert.Contains("[page] RentBusPage", phone.Do("tap Trip rejected"));
                string home = phone.Do("back");
                // Once the customer has visited it, the rejected entry is gone from Home.
                Assert.DoesNotContain("Trip rejected", home);
                Assert.DoesNotContain("Electric car rental by hour", home);
                Assert.Contains("[page] RentBusPage", phone.Do("tap NorleVio electric car"));
                Assert.Equal(7, OrderOf(c).Status);
            }
        }
    }
}
