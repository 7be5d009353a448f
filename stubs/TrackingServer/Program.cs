// Stand-in for the tracking server (a server that commands trackers, not available here): the command-line entry.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace TrackingServer
{
    public static class Program
    {
        /// <summary>Usage: TrackingServer [--urls http://127.0.0.1:5080] [--data data.json]</summary>
        public static void Main(string[] args)
        {
            string url = Server.DefaultUrl;
            string data = null;
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                string value = arg.Contains('=') ? arg.Substring(arg.IndexOf('=') + 1) : i + 1 < args.Length ? args[i + 1] : null;
                if (arg.StartsWith("--urls")) url = value;
                else if (arg.StartsWith("--data")) data = value;
                else continue;
                if (!arg.Contains('=')) i++;
            }
            WebApplication app = Server.Start(url, data);
            Console.WriteLine("Tracking server stand-in listening on " + Server.BaseUrl(app) + " (account demo, user demo, password demo)");
            app.WaitForShutdown();
        }
    }
}
