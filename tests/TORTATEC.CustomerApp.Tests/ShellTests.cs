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
    }
}
