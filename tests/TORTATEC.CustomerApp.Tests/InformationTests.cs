using System.Threading;
using Server;
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // Jobs 12, 26, 31, 35, 36, 37: log out, the current order from Home, tickets, the hotline and the about pages.
    [Collection("app")]
    public class InformationTests
    {
        readonly ServerFixture server;

        public InformationTests(ServerFixture server)
        {
            this.server = server;
        }

        // Job 12: Log out on the Account tab returns Home logged out, stops this phone's hub connection (SavedLogin's
        // closed phone keeps its own), and the next start is logged out too.
        [Fact]
        public void LogOutFromAccountLastsAfterANewStart()
        {
            var c = server.NewCustomer();
            string data = server.SavedLogin(c);
            using (var phone = server.Start(data))
            {
                phone.Do("tap Account");
                // Counted after this phone's app has connected. Logging out must drop exactly one
                // connection, while the phone closed in SavedLogin keeps its own.
                int connections = Program.S.ConnectionsOf(c.Oid).Count;
                string home = phone.Do("tap Log out");
                Assert.Contains("#contentLabel \"Logged out successfully\"", home);
                Assert.Contains("Button \"Log in\"", home);
                Assert.DoesNotContain(c.FullName, home);
                // The hub drops the connection asynchronously, so this polls for up to 5000 ms. On
                // timeout SpinUntil returns false and the test fails.
                Assert.True(SpinWait.SpinUntil(() => Program.S.ConnectionsOf(c.Oid).Count == connections - 1, 5000));
            }
            using (var phone = server.Start(data))
            {
                // Nothing is tapped, so the logged-out state must come from the data folder alone.
                string home = phone.Screen();
                Assert.Contains("Button \"Log in\"", home);
                Assert.DoesNotContain(c.FullName, home);
            }
        }

        // Job 26: a saved login with a waiting order; Home's order panel opens the order's page, and back keeps it.
        [Fact]
        public void OrderPanelReopensTheCurrentOrder()
        {
            var c = server.NewCustomer();
            string data = server.SavedLogin(c);
            // Booked before the phone starts, so the app finds a waiting order when it loads Home.
            server.Book(c);
            using (var phone = server.Start(data))
            {
                string page = phone.Do("tap Finding a driver");
                Assert.Contains("[page] FindBusPage", page);
                Assert.Contains("Finding the nearest car", page);
                // Going back must not cancel the order: Home still shows the panel, and the server
                // still holds the order as active.
                Assert.Contains("Finding a driver", phone.Do("tap previous.png"));
                lock (Program.S)
                {
                    Assert.NotNull(Program.S.ActiveOrder(c.Oid));
                }
            }
        }

        // Job 31: Account, My tickets, the electric car tickets, then the detail of the 4-hour one.
        [Fact]
        public void MyTicketsOpensATicketsDetail()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("tap Account");
                Assert.Contains("[page] MyTicketPage", phone.Do("tap My tickets"));
                Assert.Contains("Label \"4 hours\"", phone.Do("tap Electric car ticket"));
                string detail = phone.Do("tap 4 hours");
                Assert.Contains("[page] MyTicketDetailPage", detail);
                Assert.Contains("Label \"2/3 lượt\"", detail);
                Assert.Contains("[page] BuggyTicketPage", phone.Do("tap back.png"));
            }
        }

        // Job 35: the hotline on the Contact tab asks the phone to dial it.
        [Fact]
        public void ContactDialsTheHotline()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("tap Contact");
                // The tap target is the label text exactly, double space included. The number
                // dialled carries no spaces.
                Assert.Contains("[phone] dial 1900123456", phone.Do("tap \"Hotline:  1900 12 34 56\""));
            }
        }

        // Job 36: About us calls, opens the website, and opens the privacy policy and the terms of use.
        [Fact]
        public void AboutUsCallsOpensTheWebsiteThePolicyAndTheTerms()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("tap Account");
                Assert.Contains("[page] AboutUsPage", phone.Do("tap About us"));
                // The leading space is part of the label's text.
                Assert.Contains("[phone] dial 1900000000", phone.Do("tap \" 1900 00 00 00\""));
                Assert.Contains("[phone] open https://www.company.example", phone.Do("tap https://www.company.example"));
                Assert.Contains("1. Information we collect", phone.Do("tap Privacy policy"));
                // Back from the policy returns to About us, where the terms are opened.
                phone.Do("tap back.png");
                Assert.Contains("1. Acceptance", phone.Do("tap Terms of use"));
                Assert.Contains("[page] AboutUsPage", phone.Do("tap back.png"));
            }
        }

        // Job 37: About the app shows the installed version.
        [Fact]
        public void AboutTheAppShowsTheVersion()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("tap Account");
                string about = phone.Do("tap About the app");
                Assert.Contains("Label \"App version\"", about);
                Assert.Contains("Label \"1.0.0\"", about);
            }
        }
    }
}
