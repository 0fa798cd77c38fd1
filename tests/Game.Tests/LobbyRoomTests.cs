// J13, J14: two clients in one lobby (LobbyTests' lobby server): this process's player and another
// player program as "client", driven through its standard input; players, chat, invitations and rooms.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public partial class MainMenuTests
	{
		[Fact]
		public void GuestsSeeEachOtherChatAreStoppedWhenFloodingAndInvite()
		{
			InLobby((lobby, run, other) =>
			{
				See(run, "\"Welcome to the lobby!\"");
				SeeOn(other, "\"Visitor1\"");
				See(run, "\"Visitor2\"");

				run.Do("click TextField", "type hello", "key Return");
				SeeOn(other, "\"hello\"");
				services.Expect("chatlog: sender=-1 server=SOLVAZA2 room=Local filtered=False message=hello -> 0");
				Send(other, "click TextField", "type hi", "key Return");
				See(run, "\"hi\"");

				for (int i = 0; i < 11; i++)
					run.Do("type m" + i, "key Return");
				run.Do("wait 1.1", "type late", "key Return");
				See(run, "Flood detected!");

				// The other creates a room and invites with a double click on this player in its list
				Send(other, "click Create room", "click OK", "wait 1", "click Visitor1", "click Visitor1");
				SeeOn(other, AllTexts.GetText("youInvited1"));
				See(run, AllTexts.GetText("youHaveBeenInvited"));
				run.Do("click Accept");
				lobby.Expect(l => l.EndsWith("JOINED THE ROOM Visitor2"), "the guest in the room");
			});
		}

		[Fact]
		public void RoomsAreCreatedJoinedWithTheirPasswordLeftKickedAndClosedOnBothClientsAndTheServer()
		{
			InLobby((lobby, run, owner) =>
			{
				Send(owner, CreateRoom("ab"));
				SeeOn(owner, AllTexts.GetText("roomInvalidData"));
				Send(owner, "wait 4", "click Room name", "type Quadra", "click checkboxUnchecked", "click TextField", "type pw", "click OK");
				SeeOn(owner, AllTexts.GetText("createdSuccessfully"));
				lobby.Expect(l => l.StartsWith("ROOM_CONTROL: ROOM Quadra CREATED"), "the room created");
				Send(owner, "wait 4", "click Start");
				SeeOn(owner, AllTexts.GetText("needMorePlayers"));

				See(run, "\"Quadra\"");
				run.Do(CreateRoom("Quadra"));
				See(run, AllTexts.GetText("roomExists"));
				string[] join = { "click Quadra", "click Join", "click Password" };
				run.Do("wait 4", "click Cancel");
				run.Do(join);
				run.Do("type xx", "click OK");
				See(run, AllTexts.GetText("invalidRoomPassword"));
				run.Do("wait 4", "click Password", "type pw", "click OK");
				SeeOn(owner, "\"Kick\"");
				lobby.Expect(l => l.EndsWith("JOINED THE ROOM Quadra"), "the guest in the room");

				run.Do("click Close");
				SeeOn(owner, "[Box] (577,531,17,15) \"\" style=cpuIcon");//the second place free again
				run.Do(join);
				run.Do("type pw", "click OK");
				SeeOn(owner, "\"Kick\"");
				Send(owner, "click Kick");
				See(run, AllTexts.GetText("playerKicked") + " Quadra");
				Send(owner, "click Close");
				lobby.Expect("ROOM_CONTROL: ROOM Quadra DESTROYED!");
				See(run, "\"0 online\"");
			});
		}

		[Fact]
		public void AFullRoomIsRefusedAndTheServerRefusesTheNameOfAStartedRoom()
		{
			InLobby((lobby, run, owner) =>
			{
				Send(owner, CreateRoom("Quadra"));
				SeeOn(owner, AllTexts.GetText("createdSuccessfully"));
				See(run, "\"Quadra\"");
				// Three more players join it, as their clients tell everyone
				NetworkView rooms = Engine.Objects.First(go => go.name == "RoomControl").networkView;
				for (int id = 101; id <= 103; id++)
					rooms.RPC("JoinRoom", RPCMode.All, id, "Quadra", Network.player);
				run.Do("click Quadra", "click Join");
				See(run, AllTexts.GetText("roomFull"));

				Send(owner, "wait 4", "click Start");
				Assert.True(Engine.RunUntil(() => !run.Screen().Contains("\"Quadra\""), 10f), "the room did not start");
				run.Do("wait 4");
				run.Do(CreateRoom("Quadra"));
				See(run, AllTexts.GetText("roomExists"));
			});
		}

		/// <summary>The device commands that open the room popup and create a room of this name.</summary>
		private static string[] CreateRoom(string name)
		{
			string[] clear = Enumerable.Repeat("key Backspace", 15).ToArray();
			return new[] { "click Create room", "click Room name" }.Concat(clear).Concat(new[] { "type " + name, "click OK" }).ToArray();
		}

		/// <summary>Runs the test with the services, the lobby server, this client in the lobby as a
		/// guest, and another client on its way there.</summary>
		private void InLobby(Action<PeerProcess, PlayerRun, PeerProcess> test)
		{
			StartServices();
			using (PeerProcess lobby = LobbyServer(null, out _))
			using (PlayerRun run = MainMenu())
			using (PeerProcess other = GuestClient())
			{
				run.Do("click MULTIPLAYER", "click MULTIPLAYER_VISITANTE");
				See(run, "\"Local\"");
				run.Do("click Local", "click OK");
				See(run, "\"Create room\"");
				test(lobby, run, other);
			}
		}

		/// <summary>Another client: the player program, with this process's preferences file (it ends
		/// first), from its intro into the lobby as a guest.</summary>
		private static PeerProcess GuestClient()
		{
			PeerProcess client = PeerProcess.Player("client");
			Send(client, "wait 11.2", "click flag_en", "wait 7.2", "click MULTIPLAYER", "click MULTIPLAYER_VISITANTE", "wait 6", "click Local", "click OK");
			return client;
		}

		private static void Send(PeerProcess client, params string[] commands)
		{
			foreach (string command in commands) client.Send(command);
		}

		/// <summary>Waits (a minute at most: the other client starts with its intro) for the text on the
		/// screens the other client prints from now on.</summary>
		private static void SeeOn(PeerProcess client, string text)
		{
			text = text.Replace("\n", "\\n");
			int from = client.Lines.Length;
			DateTime end = DateTime.UtcNow.AddSeconds(60);
			while (!client.Lines.Skip(from).Any(l => l.Contains(text)))
			{
				Assert.True(DateTime.UtcNow < end, "not on the other client's screen: " + text + "\n" + string.Join("\n", client.Lines.Skip(from).TakeLast(80)));
				client.Send("screen");
				Engine.RunUntil(() => false, 0.3f);
			}
		}
	}
}
