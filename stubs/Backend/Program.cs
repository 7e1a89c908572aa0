// Stand-in for the game's backend server (lsg.backend.example): runs BackendServer until killed.
using System;
using System.Threading;

static class Program
{
	static void Main(string[] args)
	{
		var server = BackendServer.Start(args.Length > 0 ? int.Parse(args[0]) : 8443);
		Console.WriteLine("backend stand-in on " + server.Address);
		Thread.Sleep(Timeout.Infinite);
	}
}
