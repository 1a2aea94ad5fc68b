using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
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
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            // ApiRoute reads the address once, when GlobalParameter is first touched in this process (ServerTests, CoreTests).
            Environment.SetEnvironmentVariable("TORTATEC_SERVER_URL", Url);
            new Thread(() => Server.Program.Main(new[] { "--urls", Url.TrimEnd('/') })) { IsBackground = true }.Start();
            Http = new HttpClient { BaseAddress = new Uri(Url) };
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
            var response = post ? Http.PostAsync("operator/" + pathAndQuery, null).Result : Http.GetAsync("operator/" + pathAndQuery).Result;
            return response.Content.ReadAsStringAsync().Result;
        }
    }
}
