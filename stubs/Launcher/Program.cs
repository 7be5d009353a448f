// The launcher, standing in for Android's start of the app: it starts the app, prints the screen, then runs
// one command a line from stdin (tap, type, pick, back, alert, choose, geo, screen, wait, quit) and prints the screen after each.
using System;

namespace Launcher
{
	static class Program
	{
		static void Main()
		{
			var host = Host.Start();
			Console.WriteLine(host.Screen());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit")
					break;
				if (line.Trim().Length > 0)
					Console.WriteLine(host.Run(line));
			}
		}
	}
}
