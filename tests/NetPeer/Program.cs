// The second peer of the network transport tests (tests/Game.Tests/NetworkTransportTests.cs): one
// object with a NetworkView (id "test:1") and a script that prints the network messages and the
// RPCs it gets, one line each. It runs frames and takes one command a line on standard input:
//   server PORT CAPACITY [PASSWORD] | connect PORT [PASSWORD] | disconnect | exit (ends at once)
//   rpc METHOD All|Others|Server|N INT... (METHOD is Note(int) or Notes(int, int): count from a number)
//   register GAMETYPE NAME COMMENT (player count updates every second)
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
	public static void Main()
	{
		GameObject go = new GameObject("Peer");
		NetworkView view = go.AddComponent<NetworkView>();
		view.SetSceneViewID("test", 1);
		go.AddComponent<PeerScript>();

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reading = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.CompleteAdding();
		}) { IsBackground = true };
		reading.Start();
		Console.WriteLine("ready");

		while (!commands.IsCompleted)
		{
			while (commands.TryTake(out string command)) Run(command.Split(' '), view);
			Engine.Step();
			Thread.Sleep(2);
		}
	}

	private static void Run(string[] c, NetworkView view)
	{
		switch (c[0])
		{
		case "server":
			Network.incomingPassword = c.Length > 3 ? c[3] : "";
			Console.WriteLine("server " + Network.InitializeServer(int.Parse(c[2]), int.Parse(c[1])));
			break;
		case "connect":
			Console.WriteLine("connect " + (c.Length > 2 ? Network.Connect(new[] { "127.0.0.1" }, int.Parse(c[1]), c[2]) : Network.Connect(new[] { "127.0.0.1" }, int.Parse(c[1]))));
			break;
		case "disconnect":
			Network.Disconnect();
			break;
		case "exit":
			Environment.Exit(0);
			break;
		case "register":
			MasterServer.updateRate = 1;
			MasterServer.RegisterHost(c[1], c[2], c[3]);
			break;
		case "rpc":
			object[] args = new object[c.Length - 3];
			for (int i = 0; i < args.Length; i++) args[i] = int.Parse(c[i + 3]);
			if (int.TryParse(c[2], out int target)) view.RPC(c[1], new NetworkPlayer(target, 0), args);
			else view.RPC(c[1], (RPCMode)Enum.Parse(typeof(RPCMode), c[2]), args);
			break;
		}
	}
}

public class PeerScript : MonoBehaviour
{
	[RPC]
	private void Note(int n, NetworkMessageInfo info)
	{
		Console.WriteLine("Note " + n + " from " + info.sender);
	}

	[RPC]
	private void Notes(int from, int count)
	{
		for (int i = from; i < from + count; i++) networkView.RPC("Note", RPCMode.Others, i);
	}

	private void OnServerInitialized() { Console.WriteLine("OnServerInitialized"); }
	private void OnConnectedToServer() { Console.WriteLine("OnConnectedToServer " + Network.player); }
	private void OnFailedToConnect(NetworkConnectionError e) { Console.WriteLine("OnFailedToConnect " + e); }
	private void OnPlayerConnected(NetworkPlayer p) { Console.WriteLine("OnPlayerConnected " + p); }
	private void OnPlayerDisconnected(NetworkPlayer p) { Console.WriteLine("OnPlayerDisconnected " + p); }
	private void OnDisconnectedFromServer(NetworkDisconnection d) { Console.WriteLine("OnDisconnectedFromServer " + d); }
	private void OnFailedToConnectToMasterServer(NetworkConnectionError e) { Console.WriteLine("OnFailedToConnectToMasterServer " + e); }
}
