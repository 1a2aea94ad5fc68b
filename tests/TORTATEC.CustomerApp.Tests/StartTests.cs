/*
 * Starts the customer app on a simulated handset against the server fixture, drives it with text
 * commands, and checks the text each command returns or what `Screen()` renders. Tests that touch
 * the server's state read or change `Program.S` under a lock on that object. Tests that change
 * shared data, such as the advertised app version or a driver's order, set it back so later tests
 * in the "app" collection are not affected.
 */
using System;
using System.Linq;
using Server;
using Stubs.Device;
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // Jobs 2, 4, 7, 8: a start with a saved login and a running order, the language switch, the update overlay,
    // resume after sleep. Each test has a customer of its own on the server, so no order of another test is in the way.
    [Collection("app")]
    public class StartTests
    {
        /// <summary>
        /// xUnit injects the collection's shared fixture, so every class in "app" works against the
        /// same server.
        /// </summary>
        readonly ServerFixture server;

        public StartTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Takes the first page on the navigation stack and finds its element named "home". It
        /// returns that element's BindingContext as an object, read on the UI thread through
        /// `OnUi`.
        /// </summary>
        static object HomeViewModel(Handset phone)
        {
            return phone.OnUi(() => ((Xamarin.Forms.Element)((Xamarin.Forms.Element)phone.App.MainPage.Navigation.NavigationStack[0]).FindByName("home")).BindingContext);
        }

        [Fact]
        public void SavedLoginShowsNamePointsHubAndRunningOrder()
        {
            // The 120 given here is the quoted points value the screen check below expects.
            var c = server.NewCustomer(120);
            string data = server.SavedLogin(c);
            // The order is booked before the start, so the app finds a running order when it loads
            // Home.
            server.Book(c);
            using (var phone = server.Start(data))
            {
                string home = phone.Screen();
                Assert.Contains("Lê Thị Hoa", home);
                Assert.Contains("\"120\"", home);
                Assert.Contains("Electric car rental by hour", home);
                Assert.Contains("Finding a driver", home);
                lock (Program.S)
                {
                    // At least one server connection must exist for this customer once Home has
                    // loaded.
                    Assert.NotEmpty(Program.S.ConnectionsOf(c.Oid));
                }
                var vm = HomeViewModel(phone);
                // `IndicatorColor` is read by reflection because the view model is only known as
                // object.
                Assert.Equal(Xamarin.Forms.Color.Green, phone.OnUi(() => vm.GetType().GetProperty("IndicatorColor").GetValue(vm)));
            }
        }

        [Fact]
        public void RejectedTokenLogsOut()
        {
            var c = server.NewCustomer();
            string data = server.SavedLogin(c);
            lock (Program.S)
            {
                // Revoking after the login was saved makes the stored token one the server rejects
                // at start.
                Program.S.RevokeTokens(c.Oid);
            }
            using (var phone = server.Start(data))
            {
                string screen = phone.Screen();
                Assert.Contains("Please log in to continue", screen);
                Assert.DoesNotContain("Lê Thị Hoa", screen);
                Assert.Contains("Log in", phone.Do("tap OK"));
            }
            // A second start from the same saved data must still not reach the customer's Home.
            using (var phone = server.Start(data))
            {
                Assert.DoesNotContain("Lê Thị Hoa", phone.Screen());
            }
        }

        [Fact]
        public void LanguageChangesFromHomeAndInSettings()
        {
            using (var phone = server.Start())
            {
                // On a fresh start, tapping a language picks it and lands on Home in that
                // language.
                Assert.Contains("Book your trip now", phone.Do("tap English"));
                string vi = phone.Do("tap Tiếng Việt");
                Assert.Contains("Đặt chuyến ngay", vi);
                Assert.Contains("Trang chủ", vi);
                phone.Do("tap personal_label");
                phone.Do("tap Cài đặt");
                // The settings combo box is labelled in the current language, so English is picked
                // by its Vietnamese label.
                phone.Do("pick comboBox Tiếng Anh");
                string saved = phone.Do("tap Lưu");
                Assert.Contains("Settings saved", saved);
                Assert.Contains("Language", saved);
                phone.Do("tap OK");
                string account = phone.Do("back");
                Assert.Contains("About the app", account);
                Assert.Contains("Book your trip now", phone.Do("tap home_label"));
            }
        }

        [Fact]
        public void NewerVersionShowsUpdateOverlayThatOpensTheStore()
        {
            // The shipped value is kept so that the finally block restores it even when an assert
            // fails.
            string shipped;
            lock (Program.S)
            {
                shipped = Program.S.Data.AppVersion["Android"];
                // The test name treats 1.2.0 as newer than the app, so the app shows the update
                // overlay.
                Program.S.Data.AppVersion["Android"] = "1.2.0";
            }
            try
            {
                using (var phone = server.Start())
                {
                    string home = phone.Do("tap English");
                    Assert.Contains("App update", home);
                    Assert.Contains("market://details?id=com.contoso.customer", phone.Do("tap Update"));
                }
            }
            finally
            {
                lock (Program.S)
                {
                    Program.S.Data.AppVersion["Android"] = shipped;
                }
            }
            // After the restore, a fresh start shows no overlay, so the overlay follows the
            // server's value.
            using (var phone = server.Start())
            {
                Assert.DoesNotContain("App update", phone.Do("tap English"));
            }
        }

        [Fact]
        public void ResumeRereadsTheOrderAndLeavesFindBus()
        {
            var c = server.NewCustomer();
            string data = server.SavedLogin(c);
            server.Book(c);
            using (var phone = server.Start(data))
            {
                Assert.Contains("FindBusPage", phone.Do("tap Finding a driver"));
                phone.Do("sleep");
                string home = phone.Do("resume");
                Assert.Contains("[page] MainPage", home);
                Assert.Contains("Finding a driver", home);

                // The driver takes the order while the phone sleeps and its push is lost: resume reads it anew.
                phone.Do("sleep");
                lock (Program.S)
                {
                    // The order is changed directly under the lock, so no push reaches the phone
                    // and only resume's reread can show the driver.
                    var order = Program.S.ActiveOrder(c.Oid);
                    (order.Driver, order.Status) = (Program.S.Data.Drivers[0], 1);
                }
                Assert.Contains("Driver found", phone.Do("resume"));
                lock (Program.S)
                {
                    Program.S.ActiveOrder(c.Oid).Status = 9; // gone, so the driver is free for other tests
                }
            }
        }
    }
}
