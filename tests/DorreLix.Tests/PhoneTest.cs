/*
 * Shares one local backend per test process, gives each test instance a new data folder, and runs
 * the console app in-process by swapping standard input and output. Run returns all that was
 * printed; Screens and Screen cut that text at each "=== " header, and Db opens the app's database
 * in the current folder. Tests run one at a time because Run changes process-wide state: console
 * streams, culture, environment variables and the current application.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorreLix.Tests
{
    // Starts the app as DorreLix.Console does, on a fresh data folder, against the backend stand-in
    // started in this process, and drives it with the phone's commands.
    public abstract class PhoneTest
    {
        protected const string Qr = "[\"12\",\"3\",\"B1001\",\"ana@mail.example\",\"Ana Silva\",\"Female\",\"2001-04-02\",\"+351900000001\",\"21\",\"0\",\"Lisboa\",\"0\",\"Lisbon\",\"2\",\"1\",\"8,14\",\"8,12\",\"21\",\"17,1\",\"FULL\"]";
        protected static readonly string[] SignIn = { "type Entry_Username rep@fair.example", "type Entry_Representative Ana Rep", "type Entry_Password fair2027", "tap Sign In" };
        protected static readonly string[] Home = SignIn.Concat(new[] { "tap I ACCEPT", "back" }).ToArray();
        protected static readonly string BackendRoot = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// Static initializers run in textual order, so BackendRoot exists before StartBackend
        /// copies data.json into it.
        /// </summary>
        static readonly string BackendUrl = StartBackend();

        protected PhoneTest()
        {
            // xUnit makes a new instance for each test, so each test gets its own folder while its
            // several runs share it; resetting the URL undoes a ClosedPort set by an earlier test.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
            Environment.SetEnvironmentVariable("DORRELIX_API_URL", BackendUrl);
        }

        static string StartBackend()
        {
            string repo = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "DorreLix.sln"))) repo = Path.GetDirectoryName(repo);
            File.Copy(Path.Combine(repo, "stubs", "Api", "data.json"), Path.Combine(BackendRoot, "data.json"));
            // Port 0 lets the system pick a free port; Urls gives the bound address once the
            // backend has started.
            var backend = Backend.Create(new[] { "--urls", "http://127.0.0.1:0", "--contentRoot", BackendRoot, "--Logging:LogLevel:Default=None" });
            backend.StartAsync().Wait();
            return backend.Urls.First() + "/";
        }

        protected static string ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The port was free a moment ago and nothing listens on it now, so connections there
            // normally fail.
            return $"http://127.0.0.1:{port}/";
        }

        // Runs the app with these input lines and returns all it printed.
        protected static string Run(params string[] lines)
        {
            // Program.Main replaces these, so they are saved here and put back in finally even
            // when the app throws.
            var (input, output, context) = (Console.In, Console.Out, SynchronizationContext.Current);
            var printed = new StringWriter();
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Console.SetIn(new StringReader(string.Join("\n", lines)));
            Console.SetOut(printed);
            try { Program.Main(); }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
                SynchronizationContext.SetSynchronizationContext(context);
            }
            return printed.ToString();
        }

        // The screens printed, the last one last.
        protected static string[] Screens(string printed) => printed.Split("=== ").Skip(1).Select(s => "=== " + s).ToArray();

        protected static string Screen(string printed) => Screens(printed).Last();

        protected static Database Db => new Database();
    }
}
