// J15-J17, the selection screen (scene 03): single player from the main menu to the load of the
// match (J16); a room's start, with this process as the owner and a tests/NetPeer process as the
// member who finds the owner's game on the master stand-in and reconnects (J15), their selection
// together and the way back to the lobby (J17), also with a second member; then the rules the screens rest on.
extern alias GameCode;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Match = GameCode::Game;

namespace Game.Tests
{
	public class SelectionTests : IDisposable
	{
		private const string ROOM = "Q#S#Lobby#Quadra20";

		private readonly string masterBefore = Environment.GetEnvironmentVariable("UNITY_MASTER");
		private readonly string webBefore = Environment.GetEnvironmentVariable("UNITY_WEB");
		private readonly TextWriter errorBefore = Console.Error;
		private readonly StringWriter errors = new StringWriter();

		public SelectionTests()
		{
			// No master server and no web service unless a test starts them.
			Environment.SetEnvironmentVariable("UNITY_MASTER", "127.0.0.1:" + PeerProcess.FreePort());
			Environment.SetEnvironmentVariable("UNITY_WEB", "http://127.0.0.1:" + PeerProcess.FreePort());
			Console.SetError(errors);
		}

		public void Dispose()
		{
			Console.SetError(errorBefore);
			Environment.SetEnvironmentVariable("UNITY_MASTER", masterBefore);
			Environment.SetEnvironmentVariable("UNITY_WEB", webBefore);
			Config.maxWaitTime = 90f;
			Engine.Reset();
		}

		[Fact]
		public void SinglePlayerPicksCharactersUniformAndCourtAndTheVersusLoadsTheMatch()
		{
			using (PlayerRun run = MainMenu())
			{
				run.Do("click SINGLE_PLAYER", "wait 1");
				Assert.StartsWith("level 2 03_selection_screen", run.Screen());
				Assert.Same(SelectionScreenManager.characterSelect, SelectionScreenManager.currentScreen);
				Assert.Contains("[TextMesh] nameUsuario0 \"Player\"", run.Screen());
				Assert.Contains("[TextMesh] nameUsuario3 \"CPU\"", run.Screen());
				// The player picks for the CPUs too: every slot's uniform arrows are on.
				Assert.All(Slots(), s => Assert.Equal("arrow on", s.setaDireita.renderer.material.mainTexture.name));
				// The hover starts from the shown character: the face where the cursor first stood shows too.
				run.Do("hover face_gustavo");
				Assert.Equal((int)Characters.GUSTAVO, Slots()[0].currentSelection);

				run.Do("click face_marlon", "click face_giba", "click face_dani", "click face_bruno", "click uniformRight1", "wait 1");
				Assert.Equal(new[] { 6, 3, 17, 0 }, Slots().Select(s => s.characterChoosed));
				Assert.All(Slots(), s => Assert.True(s.isReady));
				Assert.Equal(2, Slots()[1].uniform);

				run.Do("click Plane01", "wait 1.5", "click Quadra3", "click Plane01", "wait 1");
				Assert.Same(SelectionScreenManager.versus, SelectionScreenManager.currentScreen);
				Assert.Equal(Stages.GALPAO, SelectionScreenManager.choosedStage);
				Assert.Contains("[TextMesh] versusNameJogador2 \"DANI\"", run.Screen());

				run.Do("wait 4");
				Assert.StartsWith("level 3 04_game", run.Screen());
				Assert.Equal(new[] { Characters.MARLON, Characters.GIBA, Characters.DANI, Characters.BRUNO }, Match.selectedPlayers.Select(p => p.character));
				Assert.Equal(Uniforms.BRANCO_SEM_MANGA, Match.selectedPlayers[1].uniform);
				Assert.DoesNotContain("Exception", errors.ToString());
			}
		}

		[Fact]
		public void TheRoomsOwnerHostsTheMemberReconnectsAndTheyChooseTeamsCharactersUniformsAndCourtTogether()
		{
			using (Room room = new Room())
			{
				// The member moves to the owner's side: the CPUs take the other team, the owner's to pick.
				room.Member.Send("device axis Horizontal -1");
				Assert.True(Engine.RunUntil(() => SelectionScreenManager.teamSelect.gamePads[1].isLeftSide, 10f));
				room.Member.Send("device axis Horizontal 0");
				room.Run.Do("wait 0.5", "click Plane01", "wait 1");
				Assert.Equal(new[] { "Ana", "Visitor7", "CPU", "CPU" }, Slots().Select(s => s.nameUsuario.text));
				room.Shows("[TextMesh] nameUsuario3 \"CPU\"");

				// The member's Marlon is refused (taken on its team), the owner's second one is not.
				room.Run.Do("click face_marlon");
				room.Member.Send("device click face_marlon");
				room.Member.Send("device click face_giba");
				room.Member.Send("device click uniformRight0");
				room.Member.Send("device click uniformRight1");
				Assert.True(Engine.RunUntil(() => Slots()[1].isReady && Slots()[1].uniform == 2, 10f));
				room.Run.Do("click face_marlon", "click face_bruno");
				Assert.Equal(new[] { 6, 3, 6, 0 }, Slots().Select(s => s.characterChoosed));
				Assert.Equal(new[] { 0, 2, 2, 3 }, Slots().Select(s => s.uniform));
				room.Shows("[TextMesh] nameJogador1 \"GIBA\"");

				Assert.True(Engine.RunUntil(() => SelectionScreenManager.buttonOk.enableSide, 5f));
				room.Run.Do("click Plane01", "wait 1.5");
				// The member's pointer resting on the return button does not take it back to the lobby.
				room.Member.Send("device hover Return_Button");
				room.Run.Do("wait 1", "click Quadra3");
				room.Shows("[TextMesh] nameQuadra \"Warehouse\"");
				room.Run.Do("click Plane01");
				room.Shows("[TextMesh] versusNameUsuario1 \"Visitor7\"");
				room.Shows("level 3 04_game");
				Assert.Equal(3, Application.loadedLevel);
				Assert.Equal(new[] { false, false, true, true }, Match.selectedPlayers.Select(p => p.isIA));
				Assert.Equal(new[] { Characters.MARLON, Characters.GIBA, Characters.MARLON, Characters.BRUNO }, Match.selectedPlayers.Select(p => p.character));
				Assert.DoesNotContain(room.Member.Lines, l => l.Contains("Exception"));
			}
		}

		[Fact]
		public void TheReturnButtonTakesTheOwnerAndTheMembersBackToTheLobby()
		{
			using (Room room = new Room(2))
			{
				// The first member sees the second, who came later, as a player, not as the CPU.
				room.Shows("[TextMesh] playerName2 \"Visitor8\"");
				room.Run.Do("click Return_Button", "wait 2");
				Assert.StartsWith("level 1 02_main_menu", room.Run.Screen());
				room.Lobby.Expect("OnPlayerConnected 1");
				// The lobby prints the connection as it sends its welcome, which the owner reads on a later frame.
				Assert.True(Engine.RunUntil(() => Network.isClient, 5f));

				// The members are told the host left, then go back to the lobby as well.
				room.Shows("level 1 02_main_menu");
				room.Lobby.Expect("OnPlayerConnected 2");
				room.Lobby.Expect("OnPlayerConnected 3");
			}
		}

		[Fact]
		public void OkWaitsForEveryCharacterAndForACourt()
		{
			using (PlayerRun run = MainMenu())
			{
				run.Do("click SINGLE_PLAYER", "wait 1", "click face_marlon", "click face_giba", "click face_dani", "click Plane01", "wait 1");
				Assert.Same(SelectionScreenManager.characterSelect, SelectionScreenManager.currentScreen);
				run.Do("click face_bruno", "wait 1", "click Plane01", "wait 1.5", "click Plane01", "wait 1");
				Assert.Same(SelectionScreenManager.stageSelect, SelectionScreenManager.currentScreen);
				run.Do("click Quadra1", "click Plane01", "wait 1");
				Assert.Same(SelectionScreenManager.versus, SelectionScreenManager.currentScreen);
			}
		}

		[Fact]
		public void MoreSelectionsThanShoutsStillPickAShout()
		{
			using (PlayerRun run = MainMenu())
			{
				// A fifth woman picked on the screen (in a network game, a second round of picks)
				// finds every woman's shout used: the shouts start over.
				run.Do("click SINGLE_PLAYER", "wait 1");
				System.Threading.Tasks.Task picks = System.Threading.Tasks.Task.Run(() =>
				{
					for (int i = 0; i < 5; i++) EventManager.Dispatch(null, "SOUND_PLAYER_SELECTED", "SCREEN", (int)Characters.DANI);
				});
				Assert.True(picks.Wait(TimeSpan.FromSeconds(10)), "the fifth pick hangs");
			}
		}

		[Fact]
		public void AnOwnerWhoseMembersNeverArriveStartsAloneAfterTheWait()
		{
			using (PlayerRun run = MainMenu())
			{
				HandOnToTheOwner();
				EventManager.Dispatch(null, "START_ROOM_SERVER", "ROOM");
				run.Do("wait 80");
				Assert.StartsWith("level 2 03_selection_screen", run.Screen());
				Assert.Contains("\"Please wait", run.Screen());
				run.Do("wait 15");
				Assert.DoesNotContain("\"Please wait", run.Screen());
				Assert.Same(SelectionScreenManager.teamSelect, SelectionScreenManager.currentScreen);
				Assert.Equal(1, Config.ROOM_CONNECTED_PLAYERS);
				Assert.Equal(new[] { "Ana", "CPU", "CPU", "CPU" }, SelectionScreenManager.playersSelect.Select(p => p.name));
			}
		}

		/// <summary>The client after the intro, in English, on the main menu.</summary>
		private static PlayerRun MainMenu()
		{
			PlayerRun run = new PlayerRun(ApplicationType.GAME_CLIENT);
			run.Do("wait 12.5", "click flag_en", "wait 7.5");
			return run;
		}

		/// <summary>What the lobby hands on to a room's owner (a guest) when it starts the room.</summary>
		private static void HandOnToTheOwner()
		{
			Match.client = new Client { userId = 5, nickname = "Ana", type = ClientType.GUEST };
			Match.user = new UserData { userId = 5, userNick = "Ana" };
			Config.ROOM_TO_ENTER = ROOM;
			Config.ROOM_MAX_PLAYERS = 4;
			Config.ROOM_PASSWORD = "";
			Config.ROOM_CONNECTED_PLAYERS = 2;
		}

		private static CharacterSlot[] Slots()
		{
			return SelectionScreenManager.characterSlots;
		}

		/// <summary>A started room of two (or three), all on the team select: the master stand-in, a stand-in of
		/// the lobby (a peer that only listens), this process as the owner and a peer as each member (7, then 8).</summary>
		private sealed class Room : IDisposable
		{
			public readonly PeerProcess Master, Lobby, Member, Other;
			public readonly PlayerRun Run;

			public Room(int members = 1)
			{
				int masterPort = PeerProcess.FreePort(), lobbyPort = PeerProcess.FreePort();
				Environment.SetEnvironmentVariable("UNITY_MASTER", "127.0.0.1:" + masterPort);
				Master = PeerProcess.Services("--web", PeerProcess.FreePort().ToString(), "--master", masterPort.ToString());
				Master.Expect("master server: 127.0.0.1:" + masterPort);
				Lobby = new PeerProcess();
				Lobby.Send("server " + lobbyPort + " 8");
				Member = new PeerProcess();
				if (members > 1) Other = new PeerProcess();
				Run = MainMenu();
				HandOnToTheOwner();
				Config.ROOM_CONNECTED_PLAYERS = members + 1;
				Config.desiredServer = new HostData { gameName = "S#Lobby", ip = new[] { "127.0.0.1" }, port = lobbyPort };
				// This process runs frames faster than the member: no wait for players runs out here.
				Config.maxWaitTime = 1000f;

				EventManager.Dispatch(null, "START_ROOM_SERVER", "ROOM");
				Assert.True(Engine.RunUntil(() => Application.loadedLevel == 2, 10f));
				Member.Send("room " + ROOM + " 7 " + lobbyPort);
				Assert.True(Engine.RunUntil(() => Network.connections.Length == 1 && SelectionScreenManager.numberHumanPlayers == 2, 20f));
				Other?.Send("room " + ROOM + " 8 " + lobbyPort);
				Assert.True(Engine.RunUntil(() => SelectionScreenManager.numberHumanPlayers == members + 1 && SelectionScreenManager.currentScreen != null, 20f));
				Shows("[TextMesh] playerName0 \"Visitor5\"");
				Run.Do("wait 1");
			}

			/// <summary>Prints the member's screen until it shows the line.</summary>
			public void Shows(string line)
			{
				Assert.True(Engine.RunUntil(() =>
				{
					Member.Send("device screen");
					Engine.RunUntil(() => false, 0.2f);
					return Member.Lines.Contains(line);
				}, 20f), "the member's screen lacks " + line + "; it printed: " + string.Join(" | ", Member.Lines.TakeLast(80)));
			}

			public void Dispose()
			{
				Run.Dispose();
				Member.Dispose();
				Other?.Dispose();
				Lobby.Dispose();
				Master.Dispose();
			}
		}
	}
}
