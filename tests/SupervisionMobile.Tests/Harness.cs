/*
 * Shared setup for the end-to-end tests. The static constructor runs once: it picks a loopback
 * port, points the app at it through SUPERVISION_API_URL and routes console output into Log. Each
 * instance clears Log, resets the app's static update and photo flags, and, unless told not to,
 * starts the back end on that port with an optionally edited copy of seed.json. Parallel runs are
 * off for the assembly because the port, Log and App flags are process-wide.
 */
extern alias ServerStandIn;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Phone;
using SupervisionMobile;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SupervisionMobile.Tests
{
    // Starts the back end stand-in on a free loopback port (seeded, optionally edited) and the phone
    // stand-in against it; what the back end prints is kept in Printed.
    public sealed class Harness : IDisposable
    {
        static readonly int Port;
        static readonly StringWriter Log = new StringWriter();
        readonly WebApplication server;
        readonly string seedFile;

        static Harness()
        {
            // Binding port 0 lets the OS choose a free port, which is read back here; the listener
            // is then stopped so the back end can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("SUPERVISION_API_URL", $"http://127.0.0.1:{Port}/api/");
            Console.SetOut(TextWriter.Synchronized(Log));
        }

        public Harness(Action<JsonNode> editSeed = null, bool startServer = true)
        {
            // Clearing the log for each harness limits Printed to this test's output.
            lock (Log)
            {
                Log.GetStringBuilder().Clear();
            }
            App.IsUpdateRequired = false;
            App.IsUpdateMandatory = false;
            App.PhotoName = null;
            // With startServer false nothing listens on Port, so the app's calls fail; seedFile
            // and server stay null, and Dispose skips them.
            if (!startServer)
            {
                return;
            }
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            editSeed?.Invoke(seed);
            seedFile = Path.GetTempFileName();
            File.WriteAllText(seedFile, seed.ToJsonString());
            server = ServerStandIn::Server.ServerHost.Build(new[] { "--urls", $"http://127.0.0.1:{Port}", "--seed", seedFile });
            server.StartAsync().Wait();
        }

        public static string Printed
        {
            get
            {
                lock (Log)
                {
                    return Log.ToString();
                }
            }
        }

        public static Handset Phone(bool ios = false)
        {
            var phone = new Handset(ios, "40.5,-89.25");
            phone.Start();
            return phone;
        }

        public static Handset SignIn(string userName = "jdoe", string password = "Pass@123")
        {
            var phone = Phone();
            phone.Do("type TxtUserName " + userName);
            phone.Do("type TxtPassword " + password);
            phone.Do("tap LOGIN");
            return phone;
        }

        // Signs in as the seed's user and walks welcome and terms to Home.
        public static Handset AtHome(string userName = "jdoe", string password = "Pass@123")
        {
            var phone = SignIn(userName, password);
            phone.Do("tap Next");
            phone.Do("tap Next");
            return phone;
        }

        public void Dispose()
        {
            server?.StopAsync().Wait();
            if (seedFile != null)
            {
                File.Delete(seedFile);
            }
        }
    }
}
