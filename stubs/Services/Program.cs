// Stands in for the game's outside servers as one console program on 127.0.0.1: this file only
// reads the arguments and starts each listener (the web servers; the master server, from its own
// file). Each listener prints its address when it starts and what it records as it happens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

public static class Program
{
	// The game's Config.GAME_VERSION: what update/version.xml answers unless --version says otherwise.
	private const int GAME_VERSION = 11;

	public static int Main(string[] args)
	{
		int webPort, version, masterPort;
		if (!IntArg(args, "--web", 8089, out webPort) || !IntArg(args, "--version", GAME_VERSION, out version)
			|| !IntArg(args, "--master", MasterServerStandIn.DEFAULT_PORT, out masterPort))
		{
			Console.Error.WriteLine("usage: Services [--web PORT] [--master PORT] [--version N] [--content FILE]");
			return 2;
		}
		string content = Arg(args, "--content", Path.Combine(AppContext.BaseDirectory, "content.xml"));

		List<Task> listeners = new List<Task>();
		try
		{
			listeners.Add(WebServer.Start(webPort, version, content));
			listeners.Add(MasterServerStandIn.Start(masterPort));
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("services: cannot start: " + e.Message);
			return 1;
		}

		// Runs until a listener stops (Ctrl-C or SIGTERM stops the web server).
		Task stopped = Task.WhenAny(listeners).Result;
		if (stopped.IsFaulted)
		{
			Console.Error.WriteLine("services: " + stopped.Exception.GetBaseException().Message);
			return 1;
		}
		return 0;
	}

	// The value after the argument NAME, or the default when it is not given.
	public static string Arg(string[] args, string name, string defaultValue)
	{
		for (int i = 0; i < args.Length - 1; i++)
			if (args[i] == name)
				return args[i + 1];
		return defaultValue;
	}

	public static bool IntArg(string[] args, string name, int defaultValue, out int value)
	{
		return int.TryParse(Arg(args, name, defaultValue.ToString()), out value);
	}
}
