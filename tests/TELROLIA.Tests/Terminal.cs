/*
 * Shared harness for tests that run the app end to end. TerminalFixture is created once per run
 * for the "terminal" collection. It starts the fund's server in-process on a free port and boots
 * the device against a reader URL on a second port. The server's state file outlives StopServer
 * and StartServer. TerminalTest gives each test Open to reset the app's files and relaunch it, Do
 * and Shows to drive and read the screen, and Fund to check the server side directly.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Android.App;
using Android.Host;
using Device;
using Microsoft.AspNetCore.Builder;
using Server;
using Xunit;

namespace TELROLIA.Tests
{
    [CollectionDefinition("terminal")]
    public class TerminalCollection : ICollectionFixture<TerminalFixture> { }

    // One terminal for the whole run: the fund's server in-process on a free port, and the device booted once.
    public class TerminalFixture : IDisposable
    {
        /// <summary>
        /// Both ports are picked when the fixture is built, before anything listens on them.
        /// </summary>
        public readonly int ServerPort = FundServer.FreePort(), ReaderPort = FundServer.FreePort();
        static readonly string folder = Path.Combine(Path.GetTempPath(), "telrolia-tests");
        readonly string state = Path.Combine(folder, "state.json");
        WebApplication server;

        public TerminalFixture()
        {
            // Wipes files left by an earlier run so every run starts from an empty server state
            // and printer folder.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            // Set before the server starts and the device boots, so the printer folder is known
            // before either of them starts.
            Environment.SetEnvironmentVariable("TERMINAL_PRINTER_DIR", Path.Combine(folder, "printer"));
            server = FundServer.Start(ServerPort, state);
            Terminal.Boot($"http://127.0.0.1:{ReaderPort}/");
        }

        public void StopServer() => server.StopAsync().Wait();
        /// <summary>
        /// Reuses the same state path, so a restarted server keeps everything recorded before the
        /// stop.
        /// </summary>
        public void StartServer() => server = FundServer.Start(ServerPort, state);

        public void Dispose()
        {
            // The server stops before the files it may be writing are deleted.
            StopServer();
            TerminalTest.ClearFiles();
            Directory.Delete(folder, true);
        }
    }

    [Collection("terminal")]
    public abstract class TerminalTest
    {
        protected readonly TerminalFixture Fixture;
        protected TerminalTest(TerminalFixture fixture) { Fixture = fixture; }

        protected static string FilePath(string name) => Os.StorageRoot + name;

        /// <summary>
        /// File.Delete ignores missing files, so this also works before anything has been written.
        /// </summary>
        public static void ClearFiles()
        {
            foreach (var name in new[] { ".Config", ".Result", ".POS", ".Pay" }) File.Delete(FilePath(name));
        }

        // Opens the app afresh; configured for the test server with the session expired, so the first lookup logs in.
        // A configured MainView shows the fund's name once it has appeared, ready for input.
        protected void Open(int posType = 0, bool configured = true)
        {
            ClearFiles();
            if (configured)
            {
                // Nine lines: server address and port, operator login, POS "1", fund name, an
                // empty entry, the POS type and the reader WebSocket URL.
                File.WriteAllLines(FilePath(".Config"), new[] { "127.0.0.1", Fixture.ServerPort.ToString(), "operator", "1234", "1", "صندوق نمونه", "", posType.ToString(), $"ws://127.0.0.1:{Fixture.ReaderPort}" });
                // The session timestamp is one minute in the past; user "66" is the same UserId
                // that Fund queries.
                File.WriteAllLines(FilePath(".Result"), new[] { "expired", "66", DateTime.Now.AddMinutes(-1).ToString() });
            }
            Os.NetworkOn = true;
            // Finishes whatever activity is on top until none is left, pausing between each so the
            // next launch starts from nothing.
            while (Looper.Invoke(() => Os.Top) is Activity top) { top.Finish(); Thread.Sleep(50); }
            Do("launch");
            // An unconfigured app is only known to have reached MainView.
            Shows(configured ? "Name_Label: صندوق نمونه" : "MainView");
        }

        protected static void Do(params string[] commands)
        {
            foreach (var command in commands) Screen.Execute(command);
        }

        protected static string Shows(string text, double seconds = 15)
        {
            // Waits up to the timeout, then asserts anyway so a failure prints the whole screen.
            var screen = Screen.WaitFor(text, seconds);
            Assert.True(screen.Contains(text), $"Not shown: {text}\n{screen}");
            return screen;
        }

        // A server that takes connections and never answers; its port.
        protected static (TcpListener, int) Silent()
        {
            // Port 0 lets the OS choose a free port; the caller owns the listener and must stop
            // it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return (listener, ((IPEndPoint)listener.LocalEndpoint).Port);
        }

        protected void LookUp(string number)
        {
            Do("type AcountNumber_Entry " + number, "tap Confirm_Button");
        }

        // Asks the fund's server directly (as the operator), to see what a job changed there.
        protected JsonElement Fund(int command, long account)
        {
            // Logs in afresh on every call and blocks on each request with .Result.
            using var http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{Fixture.ServerPort}/api/MobileApi/") };
            StringContent Json(object body) => new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            var login = JsonDocument.Parse(http.PostAsync("Loginpos", Json(new { User = "operator", Password = "1234", POS = "1" })).Result.Content.ReadAsStringAsync().Result);
            http.DefaultRequestHeaders.Authorization = new("Bearer", login.RootElement.GetProperty("token").GetString());
            // UserId 66 matches the session user written by Open.
            var answer = http.PostAsync("MobileBank/", Json(new { UserId = 66, CommandNo = command, AccountNo = account, Param1 = "" })).Result;
            return JsonDocument.Parse(answer.Content.ReadAsStringAsync().Result).RootElement;
        }
    }
}
