// A peer of the lobby, selection and networked match tests: one object with a script that prints
// the players that connect, one line each. It runs frames and takes one command a line on standard
// input:
//   server PORT CAPACITY | connect PORT [PASSWORD] | disconnect | exit (ends at once)
// and, for the selection tests (tests/Game.Tests/SelectionTests.cs), as a game client with the
// player's scene builders:
//   room NAME USERID LOBBYPORT  a guest in the lobby scene (02), member of the room whose game is
//                     NAME, with what the lobby hands on (the lobby at LOBBYPORT); then RoomControl's
//                     START_ROOM_CLIENT: find the room's host on the master, reconnect. From then on
//                     what the game logs is printed too
//   device COMMAND    a device command of the player (stubs/Player/Device.cs), e.g. device screen
// and, for the networked match tests (tests/Game.Tests/NetMatchTests.cs):
//   match PORT CLIENTS  a client of a match of CLIENTS clients hosted at PORT: once connected it gets
//                     what the selection screen hands on (HandOnMatch) and loads the match
//   ball              prints where the ball goes: "ball TARGET"
using System;
using System.Collections.Concurrent;
using System.Threading;
using Player;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
	public static void Main()
	{
		new GameObject("Peer").AddComponent<PeerScript>();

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
			while (commands.TryTake(out string command)) Run(command.Split(' '));
			Engine.Step();
			if (matchClients > 0 && Network.isClient)
			{
				HandOnMatch(matchClients, Network.player.index - 1);
				matchClients = 0;
				Engine.LoadLevelNow(3);
				Console.WriteLine("match loaded");
			}
			Thread.Sleep(2);
		}
	}

	private static Device device;
	private static int matchClients;

	/// <summary>What the selection screen hands on to a networked match: the host's user (5) in slot 2,
	/// the clients (7, 8) in slots 0 and 1 by their order, the computer in the rest; the lobby's users.</summary>
	public static void HandOnMatch(int clients, int slot)
	{
		SelectionScreenManager.gameType = GameType.MULTIPLAYER;
		UsersControl.users = new System.Collections.Hashtable();
		Config.desiredServer = new HostData { gameName = "S#Lobby", ip = new[] { "127.0.0.1" }, port = 1 };
		Game.clients = new UserData[4];
		Game.selectedPlayers = new SelectedPlayer[4];
		for (int i = 0; i < 4; i++)
		{
			bool human = i == 2 || i < clients;
			int userId = i == 2 ? 5 : 7 + i;
			Game.clients[i] = human ? new UserData { userId = userId, userNick = "Visitor" + userId } : new UserData { userNick = "CPU" };
			if (human) Game.clients[i].netPlayer = new NetworkPlayer(i == 2 ? 0 : i + 1, 0);
			Game.selectedPlayers[i] = new SelectedPlayer(!human) { character = (Characters)i };
		}
		Game.user = Game.clients[slot];
		Game.client = new Client { userId = Game.user.userId, nickname = Game.user.userNick, slotId = slot, type = ClientType.GUEST };
	}

	/// <summary>The player's scene builders, device and texts, and the game's log printed.</summary>
	private static void StartPlayer()
	{
		SceneBuilders.RegisterAll(ApplicationType.GAME_CLIENT);
		Console.SetError(Console.Out);
		device = new Device(Console.Out);
		device.Attach();
		global::Main.appType = ApplicationType.GAME_CLIENT;
		Config.LANGUAGE = AllTexts.Languages.EN;
		AllTexts.Initialize();
		AllTexts.Update();
	}

	private static void Run(string[] c)
	{
		switch (c[0])
		{
		case "room":
			StartPlayer();
			Game.client = new Client { userId = int.Parse(c[2]), type = ClientType.GUEST };
			Config.ROOM_TO_ENTER = Config.ROOM_NAME = c[1];
			Config.desiredServer = new HostData { gameName = "S#Lobby", ip = new[] { "127.0.0.1" }, port = int.Parse(c[3]) };
			Engine.LoadLevelNow(1);
			Engine.Step();
			EventManager.Dispatch(null, "START_ROOM_CLIENT", "ROOM");
			break;
		case "match":
			StartPlayer();
			matchClients = int.Parse(c[2]);
			Network.Connect(new[] { "127.0.0.1" }, int.Parse(c[1]));
			break;
		case "ball":
			Console.WriteLine("ball " + Game.ball.target);
			break;
		case "device":
			device.Enqueue(string.Join(" ", c, 1, c.Length - 1));
			break;
		case "server":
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
		}
	}
}

public class PeerScript : MonoBehaviour
{
	private void OnPlayerConnected(NetworkPlayer p) { Console.WriteLine("OnPlayerConnected " + p); }
}
