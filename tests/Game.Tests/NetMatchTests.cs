extern alias GameCode;
// J19-J21 over the network stand-in: a match this process hosts (its user in slot 2) with
// tests/NetPeer processes as its clients (slots 0 and 1), handed on as the selection screen does.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Match = GameCode::Game;

namespace Game.Tests
{
	public class NetMatchTests : IDisposable
	{
		private readonly string webBefore = Environment.GetEnvironmentVariable("UNITY_WEB");

		public NetMatchTests()
		{
			// No web service: the chat log goes nowhere.
			Environment.SetEnvironmentVariable("UNITY_WEB", "http://127.0.0.1:" + PeerProcess.FreePort());
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("UNITY_WEB", webBefore);
			Engine.Reset();
		}

		[Fact]
		public void EachMovesHisOwnPlayerAndTheBallTouchesAndScoreAgree()
		{
			using (NetMatch match = new NetMatch(1))
			{
				PeerProcess client = match.Clients[0];
				Assert.Equal(PlayerType.NETWORK, Match.players[0].type);
				Assert.False(Match.players[0].nv.isMine);
				Assert.True(Match.players[2].nv.isMine && Match.players[3].nv.isMine);

				// The client serves: his player walks along the end line, here too.
				Assert.True(Engine.RunUntil(() => Match.state == GameStates.SERVICE, 10f));
				Engine.RunUntil(() => false, 0.5f);
				float z = Match.players[0].transform.position.z;
				client.Send("device axis Vertical 1");
				Assert.True(Engine.RunUntil(() => Match.players[0].transform.position.z > z + 1f, 10f), "the client's player did not move here");
				client.Send("device axis Vertical 0");

				// His touch reaches the referee here, and the ball goes to the same place on both.
				client.Send("device button defense");
				Assert.True(Engine.RunUntil(() => Judge.lastCharTouched == 0, 10f), "the serve did not reach the referee");
				string target = "ball " + Match.ball.target;
				client.Send("ball");
				Assert.Equal(target, client.Expect(l => l.StartsWith("ball "), "the ball's target"));

				Assert.True(Engine.RunUntil(() => Judge.score[0] + Judge.score[1] == 1, 60f), "no point was scored");
				match.Shows(0, (Judge.lastTeamScored == 0 ? "[GUIText] scoreRed" : "[GUIText] scoreBlue") + " (", "\"01\"");
			}
		}

		[Fact]
		public void AMessageTypedInTheMatchIsShownOnBothClients()
		{
			using (NetMatch match = new NetMatch(1))
			{
				match.Run.Do("wait 1");
				match.Clients[0].Send("device key Return");
				match.Clients[0].Send("device type good game");
				match.Clients[0].Send("device key Return");
				Assert.True(Engine.RunUntil(() => match.Run.Screen().Contains("[Label] (") && match.Run.Screen().Contains("\"good game\""), 10f), "not shown here");
				Assert.Contains("\"Visitor7\"", match.Run.Screen());
				match.Shows(0, "[Label] (", "\"good game\"");
			}
		}

		[Fact]
		public void AClientLeavingIsToldToTheOthersAndLosingTheHostTakesThemBackToTheMenu()
		{
			using (NetMatch match = new NetMatch(2))
			{
				match.Run.Do("wait 1");
				match.Clients[1].Send("exit");
				string notice = "\"" + AllTexts.GetText("playerDisconnected") + "\"";
				Assert.True(Engine.RunUntil(() => match.Run.Screen().Contains(notice), 10f), "not told here");
				Assert.Contains("\"Visitor8\"", match.Run.Screen());
				match.Shows(0, "[Label] (", notice);

				// The host leaves for the menu (and its lobby): the client is told, then goes back too.
				match.Run.Do("hover Exit_Button", "click Exit_Button", "click " + AllTexts.GetText("yes"), "wait 2.5");
				match.Shows(0, "[GUIText] connectionError (", "\"" + AllTexts.GetText("connectionErrorInGame"));
				match.Shows(0, "level 1 02_main_menu", "");
			}
		}

		/// <summary>A networked match this process hosts, with its clients joined in the order of
		/// their slots; all have loaded the match.</summary>
		private sealed class NetMatch : IDisposable
		{
			public readonly PlayerRun Run;
			public readonly PeerProcess[] Clients;

			public NetMatch(int clients)
			{
				Run = new PlayerRun(ApplicationType.GAME_CLIENT);
				Run.Do("wait 0.1");
				AllTexts.ChangeLanguage(AllTexts.Languages.EN);
				int port = PeerProcess.FreePort();
				Assert.Equal(NetworkConnectionError.NoError, Network.InitializeServer(4, port));
				Clients = new PeerProcess[clients];
				for (int i = 0; i < clients; i++)
				{
					Clients[i] = new PeerProcess();
					Clients[i].Send("match " + port + " " + clients);
					Clients[i].Expect("match loaded");
				}
				Program.HandOnMatch(clients, 2);
				Engine.LoadLevelNow(3);
			}

			/// <summary>Prints the client's screen until a line starts so and holds the text.</summary>
			public void Shows(int client, string start, string text)
			{
				PeerProcess peer = Clients[client];
				Assert.True(Engine.RunUntil(() =>
				{
					peer.Send("device screen");
					Engine.RunUntil(() => false, 0.1f);
					return peer.Lines.Any(l => l.StartsWith(start) && l.Contains(text));
				}, 20f), "client " + client + " did not show " + start + "..." + text + "; it printed: " + string.Join(" | ", peer.Lines.TakeLast(60)));
			}

			public void Dispose()
			{
				Run.Dispose();
				foreach (PeerProcess peer in Clients) peer.Dispose();
			}
		}
	}
}
