using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Server;
using Stubs.Device;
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

        // The app's own texts in the chosen language: a wrong password, a phone in the wrong format (refused before the
        // server, which would say the account does not exist), and in Vietnamese an unknown phone.
        [Fact]
        public void LoginErrorsAreTheAppsTextsInTheChosenLanguage()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("tap Log in");
                phone.Do("type Password 654321");
                phone.Do("type \"Phone number\" 0901234567");
                string screen = phone.Do("tap Log in");
                Assert.Contains("[popup] SingleNotificationPopup", screen);
                Assert.Contains("#contentLabel \"Please use Forgot password\"", screen);
                phone.Do("tap OK");
                phone.Do("type 0901234567 12345");
                Assert.Contains("#contentLabel \"The phone number is in the wrong format\"", phone.Do("tap Log in"));
                Assert.Contains("LoginPage", phone.Do("tap OK"));

                phone.Do("back");
                phone.Do("tap Tiếng Việt");
                phone.Do("tap Đăng nhập");
                phone.Do("type \"Mật khẩu\" 123456");
                phone.Do("type \"Số điện thoại\" 0988888888");
                Assert.Contains("#contentLabel \"Tài khoản không tồn tại\"", phone.Do("tap Đăng nhập"));
            }
        }

        static string NewPhone()
        {
            return "097" + new Random().Next(1000000, 9999999);
        }

        // The last one-time code the server "sent by SMS" to this phone.
        string Otp(string number)
        {
            return (string)JObject.Parse(server.Operator("otp?phone=" + number, false))["Data"]["Code"];
        }

        // A phone whose server refuses every connection (a closed loopback port), with this data folder or an empty one.
        Handset Unreachable(string data = null)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Handset phone = Handset.Start("http://127.0.0.1:" + port + "/", data ?? ServerFixture.NewDataDir());
            Environment.SetEnvironmentVariable("TORTATEC_SERVER_URL", server.Url);
            if (phone.Screen().Contains("[popup]"))
            {
                phone.Do("tap OK");
            }
            return phone;
        }

        static void FillRegister(Handset phone, string number, string email, string confirm)
        {
            phone.Do("type \"Full name\" Trần Văn Bình");
            phone.Do("type \"Phone number\" " + number);
            phone.Do("type Email " + email);
            phone.Do("type \"Confirm password\" " + confirm);
            phone.Do("type Password 123456");
        }

        // The code's countdown comes from the server's OTPDuration; when it runs out the code can be sent again.
        [Fact]
        public void RegisterWithTheOneTimeCodeThenLogIn()
        {
            string number = NewPhone();
            int duration = Program.S.Data.Settings.OTPDuration;
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("tap Log in");
                phone.Do("tap Register");
                FillRegister(phone, number, "binh@example.com", "123456");
                Program.S.Data.Settings.OTPDuration = 2;
                try
                {
                    Assert.Contains("Label \"2 seconds\"", phone.Do("tap Register"));
                    Assert.True(phone.WaitFor("Button \"Resend OTP\""), phone.Screen());
                }
                finally
                {
                    Program.S.Data.Settings.OTPDuration = duration;
                }
                string screen = phone.Do("tap Resend OTP");
                Assert.Contains("#contentLabel \"The OTP code has been sent again\"", screen);
                Assert.Contains("Label \"" + duration + " seconds\"", screen);
                phone.Do("tap OK");
                phone.Do("type \"OTP code\" " + Otp(number));
                Assert.Contains("#contentLabel \"Sign-up successful\"", phone.Do("tap Confirm"));
                Assert.True(Program.S.Find(number).Active);
                phone.Do("tap OK");
                phone.Do("type Password 123456");
                phone.Do("tap Log in");
                Assert.True(phone.WaitFor("Trần Văn Bình"), phone.Screen());
            }
        }

        [Fact]
        public void RegisterChecksEmptyFieldPasswordsThatDifferAndAShortCode()
        {
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("tap Log in");
                phone.Do("tap Register");
                FillRegister(phone, NewPhone(), "", "654321");
                Assert.Contains("#contentLabel \"Please fill in all information\"", phone.Do("tap Register"));
                phone.Do("tap OK");
                phone.Do("type Email binh@example.com");
                Assert.Contains("#contentLabel \"The passwords do not match\"", phone.Do("tap Register"));
                phone.Do("tap OK");
                phone.Do("type \"•••••• #2\" 123456");
                phone.Do("tap Register");
                phone.Do("type \"OTP code\" 123");
                Assert.Contains("#contentLabel \"The OTP code is not valid\"", phone.Do("tap Confirm"));
            }
        }

        // Checks: an empty phone; then the code from the "SMS" sets a new password to log in with.
        [Fact]
        public void ForgotPasswordSetsANewOneToLogInWith()
        {
            var c = server.NewCustomer();
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("tap Log in");
                phone.Do("tap Forgot password");
                Assert.Contains("#contentLabel \"You have not entered a phone number\"", phone.Do("tap Send OTP"));
                phone.Do("tap OK");
                phone.Do("type \"Phone number\" " + c.Phone);
                Assert.Contains("#contentLabel \"A message to reset your password has been sent\"", phone.Do("tap Send OTP"));
                phone.Do("tap OK");
                phone.Do("type \"OTP code\" " + Otp(c.Phone));
                phone.Do("type \"Confirm new password\" 654321");
                phone.Do("type \"New password\" 654321");
                Assert.Contains("#contentLabel \"Password changed successfully\"", phone.Do("tap Confirm"));
                phone.Do("tap OK");
                phone.Do("type Password 654321");
                Assert.Contains(c.FullName, phone.Do("tap Log in"));
            }
        }

        // Jobs 10 and 11 while the server refuses the connection: the failure shows, not a code sent or a password set.
        [Fact]
        public void RegisterAndForgotPasswordShowTheFailureWhenTheServerIsUnreachable()
        {
            using (var phone = Unreachable())
            {
                if (phone.Do("tap English").Contains("[popup]"))
                {
                    phone.Do("tap OK");
                }
                phone.Do("tap Log in");
                phone.Do("tap Register");
                FillRegister(phone, NewPhone(), "binh@example.com", "123456");
                string screen = phone.Do("tap Register");
                Assert.Contains("#registerForm", screen);
                Assert.DoesNotContain("#otpForm", screen);
                phone.Do("tap OK");
                phone.Do("tap back.png");
                phone.Do("tap Log in");
                phone.Do("tap Forgot password");
                phone.Do("type \"Phone number\" 0901234567");
                Assert.DoesNotContain("A message to reset your password has been sent", phone.Do("tap Send OTP"));
                phone.Do("tap OK");
                phone.Do("type \"OTP code\" 123456");
                phone.Do("type \"Confirm new password\" 654321");
                phone.Do("type \"New password\" 654321");
                screen = phone.Do("tap Confirm");
                Assert.Contains("[popup] SingleNotificationPopup", screen);
                Assert.DoesNotContain("Password changed successfully", screen);
            }
        }

        // Name and avatar are saved on the server and on the phone: a new start shows them on Home and Account.
        [Fact]
        public void EditedProfileAndAvatarLastAfterANewStart()
        {
            var c = server.NewCustomer();
            string data = server.SavedLogin(c);
            string photo = Path.Combine(data, "face.png");
            File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            using (var phone = server.Start(data))
            {
                phone.Do("tap Account");
                phone.Do("tap Personal information");
                phone.Do("type \"Lê Thị Hoa\" Lê Thị Hồng");
                Assert.Contains("#contentLabel \"Update successful\"", phone.Do("tap Save"));
                phone.Do("tap OK");
                phone.Do("photo " + photo);
                Assert.Contains("#contentLabel \"Profile picture updated\"", phone.Do("tap avatarImage"));
            }
            Assert.Equal("Lê Thị Hồng", c.FullName);
            using (var phone = server.Start(data))
            {
                string screen = phone.Screen();
                Assert.Contains("Lê Thị Hồng", screen);
                Assert.Contains(c.AvatarURL, screen);
                screen = phone.Do("tap Account");
                Assert.Contains("Lê Thị Hồng", screen);
                Assert.Contains(c.AvatarURL, screen);
            }
        }

        [Fact]
        public void ProfileChecksAnEmptyFullName()
        {
            var c = server.NewCustomer();
            using (var phone = server.Start(server.SavedLogin(c)))
            {
                phone.Do("tap Account");
                phone.Do("tap Personal information");
                phone.Do("type \"Lê Thị Hoa\" ");
                Assert.Contains("#contentLabel \"Please fill in all information\"", phone.Do("tap Save"));
                Assert.Equal("Lê Thị Hoa", c.FullName);
            }
        }

        // Job 14: a valid change, then the new password logs in.
        [Fact]
        public void ChangedPasswordLogsIn()
        {
            var c = server.NewCustomer();
            using (var phone = server.Start(server.SavedLogin(c)))
            {
                phone.Do("tap Account");
                phone.Do("tap Change password");
                phone.Do("type \"Enter old password\" 123456");
                phone.Do("type \"Enter new password\" abcdef");
                phone.Do("type \"Retype new password\" abcdef");
                Assert.Contains("PersonalView", phone.Do("tap Confirm"));
            }
            using (var phone = server.Start())
            {
                phone.Do("tap English");
                phone.Do("tap Log in");
                phone.Do("type \"Phone number\" " + c.Phone);
                phone.Do("type Password abcdef");
                Assert.Contains(c.FullName, phone.Do("tap Log in"));
            }
        }

        [Fact]
        public void ChangePasswordChecksShortSameAndWrongOldPassword()
        {
            var c = server.NewCustomer();
            using (var phone = server.Start(server.SavedLogin(c)))
            {
                phone.Do("tap Account");
                phone.Do("tap Change password");
                phone.Do("type \"Enter old password\" 123456");
                phone.Do("type \"Enter new password\" abc");
                phone.Do("type \"Retype new password\" abc");
                Assert.Contains("Please enter the information as required", phone.Do("tap Confirm"));
                phone.Do("tap OK");
                phone.Do("type \"BorderlessEntry #2\" 123456");
                Assert.Contains("The new password is the same as the old one", phone.Do("type \"BorderlessEntry #3\" 123456"));
                phone.Do("type \"BorderlessEntry #1\" 111111");
                phone.Do("type \"BorderlessEntry #2\" abcdef");
                phone.Do("type \"BorderlessEntry #3\" abcdef");
                Assert.Contains("The old password is incorrect!", phone.Do("tap Confirm"));
            }
            Assert.Equal(Store.Hash("123456"), c.PasswordHash);
        }

        // Job 15: the right password closes the account; empty, short and wrong ones are refused first.
        [Fact]
        public void CloseAccountWithThePassword()
        {
            var c = server.NewCustomer();
            using (var phone = server.Start(server.SavedLogin(c)))
            {
                phone.Do("tap Account");
                phone.Do("tap Close account");
                Assert.Contains("Please fill in all information", phone.Do("tap Confirm"));
                phone.Do("tap OK");
                phone.Do("type \"Enter your password\" 123");
                Assert.Contains("Please enter the information as required", phone.Do("tap Confirm"));
                phone.Do("tap OK");
                phone.Do("type BorderlessEntry 111111");
                Assert.Contains("Update failed", phone.Do("tap Confirm"));
                phone.Do("tap OK");
                Assert.NotNull(Program.S.Find(c.Phone));
                phone.Do("type BorderlessEntry 123456");
                Assert.Contains("Your account has been closed!", phone.Do("tap Confirm"));
            }
            Assert.Null(Program.S.Find(c.Phone));
        }

        // Jobs 14 and 15 while the server refuses the connection: neither reads as done.
        [Fact]
        public void ChangePasswordAndCloseAccountShowTheFailureWhenTheServerIsUnreachable()
        {
            using (var phone = Unreachable(server.SavedLogin(server.NewCustomer())))
            {
                phone.Do("tap Account");
                phone.Do("tap Change password");
                phone.Do("type \"Enter old password\" 123456");
                phone.Do("type \"Enter new password\" abcdef");
                phone.Do("type \"Retype new password\" abcdef");
                string screen = phone.Do("tap Confirm");
                Assert.Contains("ChangePasswordPage", screen);
                Assert.DoesNotContain("Password changed successfully", screen);
                phone.Do("tap OK");
                phone.Do("tap back.png");
                phone.Do("tap Close account");
                phone.Do("type \"Enter your password\" 123456");
                screen = phone.Do("tap Confirm");
                Assert.Contains("DeleteAccountPage", screen);
                Assert.Contains("Update failed", screen);
            }
        }
    }
}
