/*
 * Starts the app against the test server, drives it through text commands and checks the screen
 * text it returns. The tests cover the language choice on the first start only, the menu bar
 * moving between tabs, the offline page when the network is lost and restored, and the prompt that
 * back raises before leaving. Each phone is disposed at the end of its using block.
 */
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // Jobs 1–8: the start and the shell, through the device against the server.
    [Collection("app")]
    public class ShellTests
    {
        readonly ServerFixture server;

        public ShellTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void FirstStartChoosesTheLanguageAndASecondStartSkipsIt()
        {
            // A new data folder makes the first start a fresh install; the second Start reuses it,
            // so only the saved language choice can skip SelectLanguagePage.
            string data = ServerFixture.NewDataDir();
            using (var phone = server.Start(data))
            {
                Assert.Contains("SelectLanguagePage", phone.Screen());
                string home = phone.Do("tap English");
                Assert.Contains("HomeView", home);
                Assert.Contains("Book your trip now", home);
            }
            using (var phone = server.Start(data))
            {
                string screen = phone.Screen();
                Assert.DoesNotContain("SelectLanguagePage", screen);
                Assert.Contains("Book your trip now", screen);
            }
        }

        [Fact]
        public void MenuBarSwitchesHomeContactAndAccount()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                string screen = phone.Do("tap Contact");
                Assert.Contains("ContactView", screen);
                Assert.Contains("Hotline:  1900 12 34 56", screen);
                // The tab's image name switches to its coloured variant, which shows that the
                // tapped tab is the selected one.
                Assert.Contains("#contact_image contacts_color", screen);
                screen = phone.Do("tap Account");
                Assert.Contains("PersonalView", screen);
                Assert.Contains("My tickets", screen);
                screen = phone.Do("tap Home");
                Assert.Contains("HomeView", screen);
                Assert.Contains("#home_image home_color", screen);
            }
        }

        [Fact]
        public void LosingTheNetworkShowsOfflineAndComingBackShowsHome()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                string screen = phone.Do("network off");
                Assert.Contains("[page] OfflinePage", screen);
                Assert.Contains("Connection lost. Please check your network", screen);
                screen = phone.Do("network on");
                Assert.Contains("[page] MainPage", screen);
                Assert.Contains("Book your trip now", screen);
            }
        }

        // Back on Home and on Offline asks first; No keeps the app, Yes leaves it.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BackAsksBeforeLeavingTheApp(bool offline)
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                // The same exit prompt is checked both on Home and, with the network off, on the
                // offline page.
                if (offline)
                {
                    phone.Do("network off");
                }
                Assert.Contains("[alert]", phone.Do("back"));
                // After No, a second back must raise the same prompt, so the app stays open until
                // Yes is answered.
                Assert.Contains("Do you want to log out? [Yes] [No]", phone.Do("alert No") + phone.Do("back"));
                Assert.False(phone.Closed);
                phone.Do("alert Yes");
                Assert.True(phone.Closed);
            }
        }
    }
}
