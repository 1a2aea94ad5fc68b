/*
 * Drives order history, bills, favourite trips and notifications through the device against the
 * test server. Each test first logs in through the app with `SavedLogin`, which leaves a data
 * folder behind. It then sets up server state, either through operator calls or by changing
 * `Program.S` under its lock. Finally it starts a phone on that folder and walks the screens by
 * tapping visible text, asserting on the screen text each step returns.
 */
using System.Globalization;
using System.Linq;
using Server;
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // Jobs 30–33: order history and its bills, tickets, trips and notifications, through the device against the server.
    [Collection("app")]
    public class HistoryTests
    {
        /// <summary>
        /// The fixture shared by every test in the "app" collection, injected by xUnit.
        /// </summary>
        readonly ServerFixture server;

        public HistoryTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void HistoryOpensAPastBillAndACancelledOrderHasNone()
        {
            var c = server.NewCustomer();
            string data = server.SavedLogin(c);
            server.Book(c);
            // Operator calls in this order take the booked trip from accepted through to paid, so
            // a paid bill exists in history.
            foreach (var step in new[] { "accept", "arrived", "onboard", "complete", "paid" })
            {
                server.Operator(step + "?phone=" + c.Phone);
            }
            double total;
            // The server runs on its own thread, so the shared store is read under its lock.
            lock (Program.S)
            {
                // The most recent order for this customer is the one just paid; its total is the
                // amount the bill must show.
                total = Program.S.Orders.Last(o => o.CustomerOid == c.Oid).Total;
            }
            server.Book(c);
            string code;
            lock (Program.S)
            {
                // The second booking is still the active order; marking it `Obsolete` makes it
                // show as cancelled, and its code is kept so the phone can tap it.
                var order = Program.S.ActiveOrder(c.Oid);
                (order.Status, code) = (Codes.Obsolete, order.Code);
            }
            // Starting on the same data folder restores the saved login, so no new sign-in is
            // needed.
            using (var phone = server.Start(data))
            {
                phone.Do("tap personal_label");
                string list = phone.Do("tap History");
                Assert.True(list.Contains("Cancelled"), list);
                string bill = phone.Do("tap Paid");
                Assert.Contains("HistoryPaymentByHourPage", bill);
                // The total is formatted with thousands separators and no decimals, e.g. 98000
                // gives "98,000 VNĐ", quoted as label text.
                Assert.Contains("\"" + total.ToString("N0", CultureInfo.InvariantCulture) + " VNĐ\"", bill);
                Assert.Contains("OrderHistoryPage", phone.Do("tap back.png"));
                Assert.Contains("The trip was cancelled, so there is no bill", phone.Do("tap " + code));
            }
        }

        // Job 32: the heart of an unmarked trip marks it.
        [Fact]
        public void MyTripsMarksAFavourite()
        {
            using (var phone = server.Start(server.SavedLogin(server.NewCustomer())))
            {
                phone.Do("tap Account");
                string trips = phone.Do("tap Trip completed");
                Assert.Contains("MyTripsPage", trips);
                // Favourites are counted before the tap so the test holds whatever number of trips
                // start out marked.
                int marked = Count(trips, "favourite_on.png");
                Assert.Equal(marked + 1, Count(phone.Do("tap favourite_off.png"), "favourite_on.png"));
            }
        }

        // Job 33: the bell on Home opens the notifications.
        [Fact]
        public void BellOpensNotifications()
        {
            using (var phone = server.Start(server.SavedLogin(server.NewCustomer())))
            {
                string notifications = phone.Do("tap bell.png");
                Assert.Contains("NotificationPage", notifications);
                Assert.Contains("Kết thúc chuyến đi", notifications);
                Assert.Contains("HomeView", phone.Do("tap back.png"));
            }
        }

        /// <summary>
        /// Splitting on the text gives one more piece than there are matches, e.g. "a x b x" split
        /// on "x" gives 3 pieces, so 2; text that is absent gives 0.
        /// </summary>
        static int Count(string screen, string text)
        {
            return screen.Split(text).Length - 1;
        }
    }
}
