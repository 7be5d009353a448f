using System;
using System.IO;
using Launcher;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalmeLio.Tests
{
    /// <summary>
    /// One app run for a test: a fresh tracking server stand-in, a fresh storage folder whose cache points the
    /// app at that server, and the app started from MainActivity through the launcher's host.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public WebApplication Server { get; }
        public string ServerUrl { get; }
        public string StorageFolder { get; }
        public Host Host { get; private set; }

        public AppSession(bool login = true, bool serverUp = true)
        {
            StorageFolder = Path.Combine(Path.GetTempPath(), "ralmelio-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("RALMELIO_STORAGE", StorageFolder);
            Server = TrackingServer.Server.Start("http://127.0.0.1:0");
            ServerUrl = TrackingServer.Server.BaseUrl(Server);
            if (!serverUp)
                Server.StopAsync().Wait();
            new StorageModel().SaveToStorage(new CacheModel { ApiUrl = ServerUrl }).Wait();
            Host = Host.Start();
            if (login)
                Login();
        }

        public string Run(string command) => Host.Run(command);

        public string Screen => Host.Screen();

        public string Login(string account = "demo", string user = "demo", string password = "demo", bool remember = false)
        {
            Run("type txtAccount " + account);
            Run("type txtUsername " + user);
            Run("type txtPassword " + password);
            if (remember)
                Run("tap chkLogin");
            string screen = Run("tap Login");
            // On a busy machine the host can find the app idle between the login's calls: wait for their end.
            for (int i = 0; i < 50 && screen.Contains("== MainPage ==") && !screen.Contains("lblError"); i++)
            {
                System.Threading.Thread.Sleep(200);
                screen = Host.Screen();
            }
            return screen;
        }

        /// <summary>Starts the app again on the same storage, as a phone does after the app was closed.</summary>
        public string Restart()
        {
            Environment.SetEnvironmentVariable("RALMELIO_STORAGE", StorageFolder);
            Host = Host.Start();
            return Host.Screen();
        }

        public void Dispose()
        {
            Host.OnMain(() => App.Api.Logout());
            Server.StopAsync().Wait();
            try { Directory.Delete(StorageFolder, true); } catch (IOException) { }
        }
    }
}
