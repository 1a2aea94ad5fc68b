using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // Jobs 9–16: the account, through the device against the server.
    [Collection("app")]
    public class AccountTests
    {
        readonly ServerFixture server;

        public AccountTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void LogInWithPhoneAndPasswordShowsTheNameOnHome()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                Assert.Contains("LoginPage", phone.Do("tap Log in"));
                phone.Do("type \"Phone number\" 0901234567");
                phone.Do("type Password 123456");
                phone.Do("tap Log in");
                Assert.True(phone.WaitFor("Nguyễn Văn An"), phone.Screen());
                Assert.Contains("HomeView", phone.Screen());
            }
        }

        // A wrong password, then an unknown phone: SingleNotificationPopup shows the server's message; OK closes it.
        [Fact]
        public void WrongPasswordAndUnknownPhoneAreRefusedInAPopup()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("tap Log in");
                phone.Do("type Password 654321");
                phone.Do("type \"Phone number\" 0901234567");
                string screen = phone.Do("tap Log in");
                Assert.Contains("[popup] SingleNotificationPopup", screen);
                Assert.Contains("#titleLabel \"Notification\"", screen);
                Assert.Contains("#contentLabel \"Mật khẩu không đúng\"", screen);
                screen = phone.Do("tap OK");
                Assert.DoesNotContain("SingleNotificationPopup", screen);
                Assert.Contains("LoginPage", screen);

                phone.Do("type 0901234567 0988888888");
                screen = phone.Do("tap Log in");
                Assert.Contains("#contentLabel \"Số điện thoại chưa được đăng ký\"", screen);
                Assert.Contains("LoginPage", phone.Do("tap OK"));
            }
        }
    }
}
