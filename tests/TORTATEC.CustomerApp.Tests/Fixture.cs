using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Server;
using Stubs.Device;
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // The tests that start the app share one server on a free loopback port and run one at a time.
    [CollectionDefinition("app", DisableParallelization = true)]
    public class AppCollection : ICollectionFixture<ServerFixture>
    {
    }

    public sealed class ServerFixture
    {
        public string Url { get; }
        public HttpClient Http { get; }

        public ServerFixture()
        {
            // Port 0 lets the system pick a free loopback port. The listener only learns the
            // number and stops at once, so the server can bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            // ApiRoute reads the address once, when GlobalParameter is first touched in this process (ServerTests, CoreTests).
            Environment.SetEnvironmentVariable("TORTATEC_SERVER_URL", Url);
            // Main blocks for as long as the server runs, so it gets its own thread. Being a
            // background thread, it does not keep the test process alive after the last test.
            new Thread(() => Server.Program.Main(new[] { "--urls", Url.TrimEnd('/') })) { IsBackground = true }.Start();
            Http = new HttpClient { BaseAddress = new Uri(Url) };
            // Polls up to 100 times, 100 ms apart, which is about 10 s. Any exception counts as
            // "not up yet", whether a refused connection or a non-success status.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    Http.GetAsync("operator/orders").Result.EnsureSuccessStatusCode();
                    return;
                }
                catch (Exception)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("the server did not start at " + Url);
        }

        // A phone with the app started against this server, with its own empty data folder unless one is given.
        public Handset Start(string dataDir = null)
        {
            return Handset.Start(Url, dataDir ?? NewDataDir());
        }

        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tortatec-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // An operator call (the driver's side, the one-time code): POST for actions, GET for reads.
        public string Operator(string pathAndQuery, bool post = true)
        {
            // The status is not checked. Callers read what the operator route answers from the
            // body.
            var response = post ? Http.PostAsync("operator/" + pathAndQuery, null).Result : Http.GetAsync("operator/" + pathAndQuery).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        public Customer NewCustomer(int score = 0)
        {
            // Program.S is shared with the server's request threads, so the fixture changes it
            // only under its lock.
            lock (Program.S)
            {
                // "098" and seven random digits make a ten-digit phone, so each test normally gets
                // a customer of its own.
                string phone = "098" + new Random().Next(1000000, 9999999);
                var c = Program.S.Add(new Customer { Phone = phone, Password = "123456", FullName = "Lê Thị Hoa", Score = score });
                c.Active = true;
                return c;
            }
        }

        // Logs in through the app's LoginPage on a phone with this data folder, then closes the app.
        public string SavedLogin(Customer c)
        {
            // A new folder for each call, so the saved login is the only state the returned folder
            // holds.
            string data = ServerFixture.NewDataDir();
            using (var phone = Start(data))
            {
                phone.Do("tap English");
                phone.Do("tap Log in");
                phone.Do("type \"Phone number\" " + c.Phone);
                phone.Do("type Password 123456");
                // The customer's name on the screen proves the login went through before the app
                // is closed and its folder reused.
                Assert.Contains(c.FullName, phone.Do("tap Log in"));
            }
            return data;
        }

        // Books a rent by the hour at Chợ Bến Thành through the server's routes, as the app would.
        public void Book(Customer c)
        {
            var login = Http.PostAsync("api/Customer/Login", Json(new { LoginPhoneNumber = c.Phone, Password = "123456" })).Result;
            // The token from the login answer is sent as the Bearer header of the booking.
            string token = (string)JObject.Parse(login.Content.ReadAsStringAsync().Result)["Token"];
            // ServiceType 70 with an Estimate is a rent by the hour; the rental tests book the
            // same type from the app.
            var booking = new HttpRequestMessage(HttpMethod.Post, "api/SalesOrder/Booking")
            {
                Content = Json(new { ServiceType = 70, Estimate = "01:00:00", Locations = new[] { new { Address = "Chợ Bến Thành", AddressLat = 10.7725, AddressLng = 106.698 } } })
            };
            booking.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            // An ErrorCode of 0 is the only answer taken as a booked order.
            Assert.Equal(0, (int)JObject.Parse(Http.SendAsync(booking).Result.Content.ReadAsStringAsync().Result)["ErrorCode"]);
        }

        static StringContent Json(object body)
        {
            return new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }
    }
}
