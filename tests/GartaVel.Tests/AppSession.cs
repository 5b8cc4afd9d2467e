using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace GartaVel.Tests
{
    /// <summary>
    /// The server replacement, started on a free port with its own copy of the data file; it keeps
    /// every line it prints.
    /// </summary>
    public sealed class ServerProcess : IDisposable
    {
        private readonly Process _process;
        private readonly List<string> _log = new List<string>();

        public ServerProcess()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            DataFile = Path.Combine(Directory.CreateTempSubdirectory("gartavel-server").FullName, "data.json");
            File.Copy(Path.Combine(Paths.Output("Server"), "data.json"), DataFile);
            _process = Paths.Start("Server", $"--Port {Port} --DataFile {DataFile}");
            _process.OutputDataReceived += (s, e) => { lock (_log) _log.Add(e.Data); };
            _process.ErrorDataReceived += (s, e) => { lock (_log) _log.Add(e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            Paths.WaitFor(() => Log.Contains("listening"), "the server to listen");
        }

        public int Port { get; }
        public string Address => $"http://127.0.0.1:{Port}";
        public string DataFile { get; }

        public string Log
        {
            get { lock (_log) return string.Join("\n", _log); }
        }

        /// <summary>
        /// The server's output is read on another thread, so a line it wrote before answering can
        /// still be on its way when the screen that answer made is read: the line is waited for a
        /// few seconds before the check.
        /// </summary>
        public void AssertLogged(string line)
        {
            SpinWait.SpinUntil(() => Log.Contains(line), TimeSpan.FromSeconds(5));
            Assert.Contains(line, Log);
        }

        /// <summary>
        /// Moves a company's price in the data file the server reads on every request.
        /// </summary>
        public void SetPrice(string symbol, double price)
        {
            var text = File.ReadAllText(DataFile);
            var company = Regex.Match(text, $"\\{{[^{{}}]*\"symbol\"\\s*:\\s*\"{Regex.Escape(symbol)}\"[^{{}}]*\\}}");
            var moved = Regex.Replace(company.Value, "\"price\"\\s*:\\s*[0-9.]+", $"\"price\": {price.ToString(System.Globalization.CultureInfo.InvariantCulture)}");
            File.WriteAllText(DataFile, text.Replace(company.Value, moved));
        }

        /// <summary>
        /// Sets up data the way the app itself would send it.
        /// </summary>
        public void Post(string path, string json)
        {
            using var client = new System.Net.Http.HttpClient();
            client.PostAsync(Address + path, new System.Net.Http.StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        }

        public void Get(string path)
        {
            using var client = new System.Net.Http.HttpClient();
            client.GetAsync(Address + path).Result.EnsureSuccessStatusCode();
        }

        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
        }
    }

    /// <summary>
    /// The device with the app, driven through its input lines; each line answers with the screen
    /// it prints.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        private readonly Process _process;
        private readonly StringBuilder _errors = new StringBuilder();

        /// <summary>
        /// language, such as de_DE.UTF-8, is the device's locale; by default the machine's.
        /// </summary>
        public AppSession(ServerProcess server, string deviceFolder = null, string language = null)
        {
            DeviceFolder = deviceFolder ?? Directory.CreateTempSubdirectory("gartavel-device").FullName;
            _process = Paths.Start("Device", $"--server {server.Address} --data {DeviceFolder}", language);
            _process.ErrorDataReceived += (s, e) => { lock (_errors) _errors.AppendLine(e.Data); };
            _process.BeginErrorReadLine();
            Screen = ReadScreen();
        }

        public string DeviceFolder { get; }
        public string Screen { get; private set; }

        /// <summary>
        /// A new user's first start, past the tutorial (skipped), the in-app message and the rating
        /// popup (cancelled): the watchlists screen.
        /// </summary>
        public static AppSession PastTutorial(ServerProcess server, string language = null)
        {
            var app = new AppSession(server, null, language);
            app.Do("tap btnSkip");
            app.Do("dialog Ok");
            app.Do("tap btnCancel");
            Assert.Contains("txtTitle \"Watchlists\"", app.Screen);
            return app;
        }

        /// <summary>
        /// Creates an alert on the open watchlist's alerts screen through the new alert screen.
        /// </summary>
        public string AddAlert(string search, string condition, string value)
        {
            Do("tap btnAddAlert");
            Do($"type autotext_search {search}");
            Do("pick autotext_search 0");
            Do($"pick btn_alert_when {condition}");
            if (value != null)
                Do($"type txt_price {value}");
            return Do("tap btnSave");
        }

        /// <summary>
        /// Creates a watchlist through the create dialog.
        /// </summary>
        public string AddWatchlist(string title)
        {
            Do("tap btnAddWatchlist");
            Do($"type txt_edit_watchlist_name {title}");
            return Do("dialog OK");
        }

        public string Do(string input)
        {
            _process.StandardInput.WriteLine(input);
            return Screen = ReadScreen();
        }

        /// <summary>
        /// Quits, and starts the app again on the same device.
        /// </summary>
        public AppSession Restart(ServerProcess server)
        {
            Dispose();
            return new AppSession(server, DeviceFolder);
        }

        private string ReadScreen()
        {
            var screen = new StringBuilder();
            string line;
            while ((line = _process.StandardOutput.ReadLine()) != null && line != "--- end ---")
            {
                screen.AppendLine(line);
                if (line.StartsWith("--- ") && line != "--- screen ---")
                    break;
            }
            lock (_errors)
                Assert.False(screen.ToString().Contains("crash:"), screen + "\n" + _errors);
            return screen.ToString();
        }

        public void Dispose()
        {
            if (_process.HasExited)
                return;
            _process.StandardInput.WriteLine("quit");
            if (!_process.WaitForExit(10000))
                _process.Kill();
        }
    }

    internal static class Paths
    {
        private static readonly string Root = FindRoot();
        private static readonly string Configuration = AppContext.BaseDirectory.Contains($"{Path.DirectorySeparatorChar}Release{Path.DirectorySeparatorChar}") ? "Release" : "Debug";

        public static string Output(string stub) => Path.Combine(Root, "stubs", stub, "bin", Configuration, "net10.0");

        public static Process Start(string stub, string arguments, string language = null)
        {
            var start = new ProcessStartInfo("dotnet", $"{Path.Combine(Output(stub), stub + ".dll")} {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            if (language != null)
                start.Environment["LANG"] = language;
            return Process.Start(start);
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(30))
                    throw new TimeoutException($"waited too long for {what}");
                System.Threading.Thread.Sleep(50);
            }
        }

        private static string FindRoot()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(folder.FullName, "GartaVel.slnx")))
                folder = folder.Parent;
            return folder.FullName;
        }
    }
}
