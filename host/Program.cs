// The start of the game: Unity is the host that loads these scripts; this console program does the
// host's part. Each line typed is a player's action or a request to the engine (see README.md).
using System;

namespace GameHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var host = new Host(Console.Out);
			host.Boot(Array.IndexOf(args, "--bundle") >= 0);
			string line;
			while (!host.Quit && (line = Console.ReadLine()) != null)
			{
				if (!host.Execute(line)) Console.WriteLine("? " + line);
			}
			return 0;
		}
	}
}
