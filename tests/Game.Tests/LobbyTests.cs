// J10-J12: the lobby server (the player program as "lobby-server", a process of its own) on the
// services' master stand-in, and a client of the main menu (MainMenuTests' helpers) that lists it
// and enters it as a registered user and as a guest.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public partial class MainMenuTests
	{
		[Fact]
		public void LobbyServerStartsRegistersOnTheMasterAndLogsItsUsers()
		{
			StartServices();
			using (PeerProcess lobby = LobbyServer(null, out int port))
			using (PeerProcess user = new PeerProcess())
			{
				lobby.Expect("Server ready.");
				// Room for the configured LobbyMaxUsers.
				services.Expect("master server: registered SOLVAZA2 \"S#Local\" at 127.0.0.1:" + port + " (0/40 players)");
				user.Send("connect " + port);
				lobby.Expect("User connected with ip: 127.0.0.1");
				user.Send("disconnect");
				lobby.Expect("User disconnected with ip: 127.0.0.1");
			}
		}

		[Fact]
		public void ClientListsTheLobbyWithItsPlayersAsksItsPasswordAndEntersAsUserOrGuest()
		{
			StartServices();
			using (PeerProcess lobby = LobbyServer("s3cret", out int port))
			using (PeerProcess other = new PeerProcess())
			{
				other.Send("connect " + port + " s3cret");
				services.Expect("master server: \"S#Local\" has 1 players");
				using (PlayerRun run = MainMenu())
				{
					Call(h => DataManager.Register("ana@example.org", "ana", "pw", h));
					run.Do("click MULTIPLAYER", "click MULTIPLAYER_LOGIN", "click E-mail", "type ana@example.org", "click Password", "type pw", "click OK");
					See(run, "[Label] (604,247,400,20) \"Local\"", "[Label] (799,247,400,20) \"1/40\"");
					// The host data tells that there is a password, not what it is; the lobby checks it.
					Assert.Equal("", ((HostData)SelectServerMenu.runningLobbies["Local"]).comment);
					run.Do("click Local", "click OK", "click Password", "type wrong", "click OK");
					See(run, AllTexts.GetText("roomInvalidPassword"));
					run.Do("click OK", "click OK", "click Password", "type s3cret", "click OK");
					See(run, "\"ANA\"");
					lobby.Expect("Profile updated: ID: 1 | EMAIL: ana@example.org | NICK: ana");
				}
				using (PlayerRun run = MainMenu())
				{
					run.Do("click MULTIPLAYER", "click MULTIPLAYER_VISITANTE");
					See(run, "\"Local\"");
					run.Do("click Local", "click OK", "click Password", "type s3cret", "click OK");
					See(run, "\"VISITOR1\"");
				}
			}
		}

		/// <summary>The lobby server on a data folder with the repository's lobby_config.xml at a free port
		/// (and this password), once it is registered on the master; the folder goes then, as the config is read.</summary>
		private PeerProcess LobbyServer(string password, out int port)
		{
			string data = Directory.CreateTempSubdirectory("game-tests-").FullName;
			port = PeerProcess.FreePort();
			string config = File.ReadAllText(Path.Combine(Application.dataPath, "lobby_config.xml"));
			config = Regex.Replace(config, "<LobbyPort>\\d+<", "<LobbyPort>" + port + "<");
			if (password != null) config = config.Replace("</data>", "<LobbyPassword>" + password + "</LobbyPassword></data>");
			File.WriteAllText(Path.Combine(data, "lobby_config.xml"), config);
			string before = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
			Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
			PeerProcess lobby = PeerProcess.Player("lobby-server");
			Environment.SetEnvironmentVariable("UNITY_DATA_PATH", before);
			string registered = "master server: registered SOLVAZA2 \"S#Local\" at 127.0.0.1:" + port;
			services.Expect(l => l.StartsWith(registered), registered);
			Directory.Delete(data, true);
			return lobby;
		}
	}
}
