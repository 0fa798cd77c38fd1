extern alias GameCode;
// J18 and J21 in scene 04_game, and the rules the match rests on: the referee (Judge), the court,
// the ball's curves and the computer player's choices.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Match = GameCode::Game;

namespace Game.Tests
{
	public class MatchTests
	{
		[Fact]
		public void ASinglePlayerRallyFromTheServeToThePointIsScoredShownAndReplayed()
		{
			using (PlayerRun run = SinglePlayerMatch())
			{
				List<int> touched = new List<int>();
				EventManager.AddListener((s, ev) => { if (ev.name == "PLAYER_TOUCHED") touched.Add((int)ev.param); }, "GAME");
				run.Do("wait 4");
				Assert.Equal(GameStates.SERVICE, Match.state);
				Assert.Equal(VolleyActions.SERVING, Match.players[0].actionState);
				float z = Match.players[0].transform.position.z;
				run.Do("axis Vertical 1", "wait 0.3", "axis Vertical 0");
				Assert.True(Match.players[0].transform.position.z > z + 1f, "the server walks along the end line");

				run.Do("button defense");
				Assert.True(Engine.RunUntil(() => Judge.score[0] + Judge.score[1] == 1, 60f), "no point was scored");
				Assert.Equal(0, touched[0]);
				int scored = Judge.lastTeamScored;
				Assert.Contains(scored == 0 ? "scoreRed (307,15,16,20) \"01\"" : "scoreBlue (614,15,16,20) \"01\"", run.Screen());

				run.Do("wait 4");
				Assert.Equal(GameStates.REPLAY, Match.state);
				Assert.Equal(ReplayState.PLAY, ReplayManager.state);
				run.Do("wait 6.5");
				// The team that scored serves: slot 0 again, or the other team's second player.
				Assert.Equal(GameStates.SERVICE, Match.state);
				Assert.Equal(VolleyActions.SERVING, Match.players[scored == 0 ? 0 : 3].actionState);
			}
		}

		[Fact]
		public void TheExitButtonAsksBeforeLeavingTheMatchForTheMainMenu()
		{
			using (PlayerRun run = SinglePlayerMatch())
			{
				string question = "\"" + AllTexts.GetText("areYouSureQuitMatch").Replace("\n", "\\n") + "\"";
				run.Do("wait 1", "hover Exit_Button", "click Exit_Button");
				Assert.Contains(question, run.Screen());
				run.Do("click " + AllTexts.GetText("no"), "wait 0.1");
				Assert.DoesNotContain(question, run.Screen());

				run.Do("hover Exit_Button", "click Exit_Button", "click " + AllTexts.GetText("yes"), "wait 2.5");
				Assert.StartsWith("level 1 02_main_menu", run.Screen());
				Assert.False(Network.isServer, "single player leaves its own server");
			}
		}

		[Fact]
		public void TheRefereeCountsTouchesAndScoresWhereTheBallLands()
		{
			using (PlayerRun run = SinglePlayerMatch())
			{
				run.Do("wait 0.1");
				// A player touching twice in a row, or a team touching four times, gives the point away.
				Rally(2, 3, 3);
				AssertScore(1, 0);
				Rally(0, 1, 0, 1);
				AssertScore(1, 1);
				// A ball landing in the court scores for the team on the other side of it; out, for
				// the team that did not touch it last.
				Rally(0);
				Ground(new Vector3(-3f, 0.1f, 1f));
				AssertScore(2, 1);
				Ground(new Vector3(3f, 0.1f, 1f));
				AssertScore(2, 1);
				Rally(3);
				Ground(new Vector3(-4f, 0.1f, 5f));
				AssertScore(3, 1);
				// The serve is touched before play starts: served out, the receivers score; touched
				// by the server's partner, too.
				Serve(0);
				Ground(new Vector3(-9.5f, 0.1f, 0f));
				AssertScore(3, 2);
				Serve(0);
				Touch(1);
				AssertScore(3, 3);
			}
		}

		[Fact]
		public void TheCourtPlacesPartnersApartAndAttacksAwayFromTheDefenders()
		{
			Assert.Equal(CourtSides.POSITIVE, Court.GetSide(new Vector3(0.1f, 0f, -4f)));
			Assert.Equal(CourtSides.NEGATIVE, Court.GetSide(Vector3.zero));
			Assert.False(Court.Inside(new Vector3(-9.1f, 0f, 0f)));
			Assert.Equal(new Vector3(4.5f, 0f, -2.25f), Court.BestPosition(new Vector3(5f, 0f, 2f)));
			Assert.Equal(new Vector3(-4.5f, 0f, 2.25f), Court.BestPosition(new Vector3(-8f, 0f, -1f)));

			Vector3 defender0 = new Vector3(-7f, 0f, 2f), defender1 = new Vector3(-6f, 0f, 3f);
			Vector3 attack = Court.BestAttack(defender0, defender1);
			Assert.Equal(CourtSides.NEGATIVE, Court.GetSide(attack));
			Assert.True(Court.Inside(attack));
			Assert.True(Vector3.Distance(attack, defender0) > 7f && Vector3.Distance(attack, defender1) > 7f, "attack at " + attack);
			Assert.True(Vector3.Distance(Vector3.Lerp(new Vector3(-4.5f, 0f, 0f), attack, 0.5f), Court.BestAttack(defender0, defender1, 0.5f)) < 1e-4f);
		}

		[Fact]
		public void TheBallsCurvesClearTheNetAndLandOnTheirTarget()
		{
			Engine.Reset();
			ReplayManager.Initialize(30, 6);
			GameObject ballObject = new GameObject("ball");
			ballObject.AddComponent<Collider>();
			ballObject.AddComponent<Rigidbody>();
			new GameObject("Shadow").transform.parent = ballObject.transform;
			Ball2 ball = new Ball2(ballObject, new GameObject("net").AddComponent<Collider>());

			// A pass across the net and a flat strong hit to the same place: both clear the net, the
			// hit lower.
			ball.position = new Vector3(6f, 1f, 1f);
			ball.Touch(new Vector3(-5f, 0f, -2f), 1f, 30f, 0f);
			Projectile pass = ball.projectile;
			ball.Touch(new Vector3(-5f, 0f, -2f), 2f, 0f, 0f);
			Projectile hit = ball.projectile;
			foreach (Projectile curve in new[] { pass, hit })
			{
				Assert.True(curve.Sample(-curve.start.x / curve.v0.x).y > Court.NET_HEIGHT, "over the net");
				Assert.True(MathHelper.GetPlanarDistance(curve.groundHit, new Vector3(-5f, 0f, -2f)) < 0.05f, "on the target");
			}
			Assert.True(hit.maxHeight < pass.maxHeight);

			// Within a unit of its target the ball is popped above the net, drifting to the middle.
			ball.position = new Vector3(3f, 1f, 0f);
			ball.Touch(new Vector3(3.5f, 0f, 0f), 1f, 0f, 0f);
			Assert.Equal(1f + Court.NET_HEIGHT + 0.5f, ball.projectile.maxHeight, 3);
			Assert.True(ball.projectile.v0.x < 0f);

			// Stepped along its curve, the ball tells the referee where it hit the ground.
			Vector3 ground = Vector3.zero;
			EventManager.ClearAll();
			EventManager.AddListener((s, ev) => ground = ball.position, "GAME");
			ball.position = new Vector3(2f, 1f, 0f);
			ball.Touch(new Vector3(6f, 0f, 2f), 1f, 20f, 0f);
			for (int i = 0; i < 300 && ground == Vector3.zero; i++) ball.Update();
			Assert.True(MathHelper.GetPlanarDistance(ground, new Vector3(6f, 0f, 2f)) < 0.3f, "hit the ground at " + ground);
		}

		[Fact]
		public void TheComputerPlayersShareTheBallAndBlockTheThirdTouch()
		{
			using (PlayerRun run = SinglePlayerMatch())
			{
				run.Do("wait 0.1");
				VolleyIA near = (VolleyIA)Match.players[2].brain, far = (VolleyIA)Match.players[3].brain;
				Match.players[2].transform.position = new Vector3(-5f, 0f, 2f);
				Match.players[3].transform.position = new Vector3(-5f, 0f, -2f);

				// The ball comes over from the other side: the one nearer where it lands goes for it.
				Rally(0);
				Match.ball.position = new Vector3(3f, 1f, 0f);
				Match.ball.Touch(new Vector3(-4f, 0f, 2.5f), 1f, 30f, 0f);
				near.Update();
				far.Update();
				Assert.Equal(IAIntention.COOP, near.intention);
				Assert.Equal(IAMovePattern.BALL_TARGET, near.movePattern);
				Assert.Equal(IAIntention.DEFENSE, far.intention);

				// The other team's third touch: the one nearer the ball blocks, the other defends.
				Touch(1);
				Touch(0);
				Match.ball.position = new Vector3(3f, 2f, 1.5f);
				Match.ball.Touch(new Vector3(1f, 0f, 1.6f), 1f, 40f, 0f);
				near.Update();
				far.Update();
				Assert.Equal(IAMovePattern.BLOCK, near.movePattern);
				Assert.Equal(IAActionPattern.BLOCK, near.actionPattern);
				Assert.Equal(IAMovePattern.DEFENSE, far.movePattern);
			}
		}

		/// <summary>What the selection screen hands on in single player (its local server, the user
		/// in slot 0, the computer in the others), then scene 3 loads.</summary>
		private static PlayerRun SinglePlayerMatch()
		{
			PlayerRun run = new PlayerRun(ApplicationType.GAME_CLIENT);
			run.Do("wait 0.1");
			AllTexts.ChangeLanguage(AllTexts.Languages.EN);
			SelectionScreenManager.gameType = GameType.SINGLEPLAYER;
			SelectionScreenManager.choosedStage = Stages.PRACA;
			Assert.Equal(NetworkConnectionError.NoError, Network.InitializeServer(4, PeerProcess.FreePort()));
			Match.user = new UserData { userNick = "Player" };
			Match.client = new Client { slotId = 0 };
			Match.clients = new UserData[4];
			Match.selectedPlayers = new SelectedPlayer[4];
			Characters[] characters = { Characters.MARLON, Characters.MURILO, Characters.SERGINHO, Characters.EDER };
			for (int i = 0; i < 4; i++)
			{
				Match.clients[i] = i == 0 ? Match.user : new UserData { userNick = "CPU" };
				Match.selectedPlayers[i] = new SelectedPlayer(i != 0) { character = characters[i] };
			}
			Engine.LoadLevelNow(3);
			return run;
		}

		private static void Rally(params int[] p_touches)
		{
			EventManager.Dispatch(null, "NEW_SERVICE", "GAME", 0);
			EventManager.Dispatch(null, "CHANGE_STATE", "GAME", GameStates.INGAME);
			foreach (int id in p_touches) Touch(id);
		}

		/// <summary>Slot p_id serves: the serve's touch, then play.</summary>
		private static void Serve(int p_id)
		{
			EventManager.Dispatch(null, "NEW_SERVICE", "GAME", p_id);
			EventManager.Dispatch(null, "SNAP_BALL_SERVICE", "GAME", 0);
			Touch(p_id, VolleyActions.NORMAL_SERVICE);
			EventManager.Dispatch(null, "CHANGE_STATE", "GAME", GameStates.INGAME);
		}

		/// <summary>Slot p_id touches the ball (through Game, as a player does).</summary>
		private static void Touch(int p_id, VolleyActions p_action = VolleyActions.TOQUE)
		{
			jogo.Touch touch = new jogo.Touch { player = Match.players[p_id], action = p_action, target = new Vector3(0f, 30f, 3f), snapReference = Match.ball.transform };
			EventManager.Dispatch(null, "PLAYER_HIT_BALL", "GAME", touch);
		}

		private static void Ground(Vector3 p_point)
		{
			Match.ball.position = p_point;
			EventManager.Dispatch(null, "BALL_NETWORK_HIT_GROUND", "GAME", 0);
		}

		private static void AssertScore(int p_red, int p_blue)
		{
			Assert.Equal(new[] { p_red, p_blue }, Judge.score);
		}
	}
}
