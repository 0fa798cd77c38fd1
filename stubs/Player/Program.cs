// Part of the stand-in for the Unity player: the program. "client" or "lobby-server" says what the
// Main object of the first scene runs as; it registers the scene builders, loads scene 0 and runs
// 60 frames a second by the wall clock, with device commands from standard input (until it ends)
// or from "--script FILE" (then it keeps running), until quit or Application.Quit().
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine.StandIn;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			ApplicationType? applicationType = null;
			string script = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "client") applicationType = ApplicationType.GAME_CLIENT;
				else if (args[i] == "lobby-server") applicationType = ApplicationType.LOBBY_SERVER;
				else if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
				else applicationType = null;
			}
			if (applicationType == null || (script != null && !File.Exists(script)))
			{
				Console.Error.WriteLine("usage: Player client|lobby-server [--script FILE]");
				return 2;
			}

			Console.OutputEncoding = System.Text.Encoding.UTF8;
			Device device = new Device(Console.Out);
			device.Attach();
			StartReading(device, script);

			SceneBuilders.RegisterAll(applicationType.Value);
			Engine.LoadLevelNow(0);
			RunFrames(device);
			device.Dispose();
			return 0;
		}

		/// <summary>Reads the commands on a thread of their own: the script's, then standard input's.
		/// Without a script the end of standard input ends the player (after the commands read).</summary>
		private static void StartReading(Device device, string script)
		{
			Thread reader = new Thread(() =>
			{
				if (script != null)
					foreach (string line in File.ReadLines(script)) device.Enqueue(line);
				string input;
				while ((input = Console.In.ReadLine()) != null) device.Enqueue(input);
				if (script == null) device.EndOfInput();
			});
			reader.IsBackground = true;
			reader.Start();
		}

		/// <summary>One frame each 1/60 s of the wall clock; a player that fell far behind does not rush to catch up.</summary>
		private static void RunFrames(Device device)
		{
			Stopwatch clock = Stopwatch.StartNew();
			double frameMs = 1000.0 / 60.0;
			double next = 0.0;
			while (!Engine.QuitRequested && !device.QuitRequested)
			{
				Engine.Step();
				next += frameMs;
				double now = clock.Elapsed.TotalMilliseconds;
				if (now - next > 250.0) next = now;
				int sleep = (int)(next - now);
				if (sleep > 0) Thread.Sleep(sleep);
			}
		}
	}
}
