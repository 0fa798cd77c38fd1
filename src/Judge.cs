/*
 * Referees a networked volleyball rally. GAME-channel requests reach EventListener and are sent by
 * RPC to the server on clients, or run directly on the server. The server validates touches, calls
 * fouls, scores the landing point and broadcasts state, touches, scores and serves to the peers.
 * Counters and the serve rotation live in static fields that other classes read.
 */
using UnityEngine;

public partial class Judge : MonoBehaviour
{
	enum Characters { ALICE, MARCELA, GISELI, MAYARA }//serve rotation's names for the slot ids (Game.players index): 0, 1 team 0; 2, 3 team 1
	NetworkView nv;
	public static int[] teamTouches = new int[2];
	public static int[] score = new int[2];
	/// <summary>
	/// Last serving slot for team 0 and team 1, which CalculateNextToServe alternates on.
	/// </summary>
	private static int lastCharServed0, lastCharServed1;
	private static Vector3 validBallHitPoint;
	public static int lastCharServed, lastCharTouched, lastTeamTouched, lastTeamScored;
	public static VolleyActions lastAction;
	
	void Start()
	{
		lastCharServed0 = (int)Characters.ALICE;
		lastCharServed1 = (int)Characters.GISELI;
		nv = networkView;
		score[1] = 0;
		score[0] = 0;
		lastTeamScored = -1;
		lastTeamTouched = -1;
		lastCharTouched = -1;
		lastCharServed = -1;
		
		EventManager.AddListener(EventListener, "GAME");
	}
	
	void EventListener(object sender, GlobalEvent ev) {
		switch(ev.name)
		{
		case "INITIALIZATIONS_DONE":
			// Only the server starts the match: slot 0 serves first, and then the state is set to
			// BEGINING.
			if(Network.isServer)
			{
				EventManager.Dispatch(this, "NEW_SERVICE", "GAME", 0);
				EventManager.Dispatch(this, "CHANGE_STATE", "GAME", GameStates.BEGINING);
			}
		break;
		case "PLAYER_TOUCHED":
			int playerId = (int)ev.param;
			if(Network.isClient)
				nv.RPC("UpdateTeamTouch", RPCMode.Server, new object[] { Game.players[playerId].team, playerId});
			else
				UpdateTeamTouch(Game.players[playerId].team, playerId);
			break;
		case "CHANGE_STATE":
			if(Network.isClient)
				nv.RPC("ChangeGameState", RPCMode.Server, (int)ev.param);
			else
				ChangeGameState((int)ev.param);
			break;
		case "BALL_NETWORK_HIT_GROUND":
			if(Network.isClient)
				nv.RPC("VoteBallGround", RPCMode.Server, new Vector3(Game.ball.position.x, Game.ball.position.y, Game.ball.position.z));
			else
			{
				Vector3 ballPosition = new Vector3(Game.ball.position.x, Game.ball.position.y, Game.ball.position.z);
				VoteBallGround(ballPosition);
			}
			break;
		case "NEW_SERVICE":
			if(Network.isClient)
				nv.RPC("NewService", RPCMode.Server, (int)ev.param);
			else
				NewService((int)ev.param);
		break;
		}
	}
	
	[RPC]	
	private void CalculateScore(Vector3 p_ballHitPoint)
	{
		// Out of bounds, the point goes to the team that did not touch last, or to RED when nobody
		// touched. In bounds, a landing on the negative side gives RED the point and one on the
		// positive side gives it to BLUE, whoever touched last.
		if(lastTeamTouched == (int)Teams.RED)
		{
			if(Court.Inside(p_ballHitPoint))
			{
				if(Court.GetSide(p_ballHitPoint) == CourtSides.NEGATIVE)
					Score((int)Teams.RED);
				else
					Score((int)Teams.BLUE);
			}
			else
				Score((int)Teams.BLUE);
			
		}
		else if(Court.Inside(p_ballHitPoint))
		{
			if(Court.GetSide(p_ballHitPoint) == CourtSides.POSITIVE)
				Score((int)Teams.BLUE);
			else
				Score((int)Teams.RED);
		}
		else
			Score((int)Teams.RED);
	}
	
	[RPC]
	private void Score(int p_team)
	{		
		if(p_team < 0 || p_team >= score.Length)
			return;
		
		// Routed through EventListener, so on the server this broadcasts STANDBY to every peer;
		// the score is applied here and on the others, and REPLAY follows after 3.5 s.
		EventManager.Dispatch(this, "CHANGE_STATE", "GAME", GameStates.STANDBY);
		
		UpdateTeamScore(p_team);
		nv.RPC("UpdateTeamScore", RPCMode.Others, p_team);
		EventManager.TimedEvent(3.5f, this, "CHANGE_STATE", "GAME", GameStates.REPLAY);
	}


	/// <summary>
	/// Changes the rotation state, so it must be called once per point. A team that keeps the serve
	/// keeps its server, and a team that wins it back switches to its other player. Example: after
	/// ALICE serves and team 0 scores, ALICE serves again; if team 1 then wins the point, MAYARA
	/// serves, since lastCharServed1 starts at GISELI.
	/// </summary>
	public static int CalculateNextToServe(int p_teamScored)
	{
		int next;
		if(p_teamScored == 0)
		{
			if((lastCharServed0 == (int)Characters.MARCELA && (lastCharServed == (int)Characters.MAYARA || lastCharServed == (int)Characters.GISELI)) || 
				(lastCharServed == (int)Characters.ALICE && lastCharServed0 == (int)Characters.ALICE))
			{
				lastCharServed0 = (int)Characters.ALICE;
				next = (int)Characters.ALICE;
			}
			else
			{
				lastCharServed0 = (int)Characters.MARCELA;
				next = (int)Characters.MARCELA;
			}
		}
		else
		{
			if((lastCharServed1 == (int)Characters.GISELI && (lastCharServed == (int)Characters.ALICE || lastCharServed == (int)Characters.MARCELA)) || 
				(lastCharServed == (int)Characters.MAYARA && lastCharServed1 == (int)Characters.MAYARA))
			{
				lastCharServed1 = (int)Characters.MAYARA;
				next = (int)Characters.MAYARA;
			}
			else
			{
				lastCharServed1 = (int)Characters.GISELI;
				next = (int)Characters.GISELI;
			}
		}
		
		return next;
	}
	
	[RPC]
	private void ChangeGameState(int p_state)
	{
		// RPCMode.All includes the server, so every peer applies the new state through
		// BroadcastStateChange.
		nv.RPC("BroadcastStateChange", RPCMode.All, p_state);
	}
	
	[RPC]
	private void BroadcastStateChange(int p_state)
	{
		Game.state = (GameStates)p_state;
		EventManager.Dispatch(this, "STATE_CHANGED", "GAME", p_state);
	}
	
	[RPC]
	private void NewService(int p_playerId)
	{
		EventManager.Dispatch(this, "CHANGE_STATE", "GAME", GameStates.SERVICE);
		nv.RPC("BroadcastNewService", RPCMode.All, p_playerId);
	}
	
	[RPC]
	private void BroadcastNewService(int p_playerId)
	{
		// Each serve starts a fresh replay recording and clears both touch counters and the last
		// toucher.
		ReplayManager.Stop();
		ReplayManager.Reset();
		ReplayManager.Record();
		lastCharServed = p_playerId;
		teamTouches[(int)Teams.RED] = 0;
		teamTouches[(int)Teams.BLUE] = 0;
		lastCharTouched = -1;
		lastTeamTouched = -1;
		EventManager.Dispatch(this, "SERVE", "GAME", p_playerId);
		
		// Match point is when either team is one point from maxPoints and the scores differ. With
		// maxPoints of 12, a score of 11-9 shows it, while 11-11 only sends false to SOUND.
		if(score[(int)Teams.RED] >= Game.maxPoints-1 || score[(int)Teams.BLUE] >= Game.maxPoints-1)
		{
			if(Mathf.Abs(score[(int)Teams.RED] - score[(int)Teams.BLUE]) >= 1)
			{
				EventManager.Dispatch(this, "MATCH_POINT", "HUD", 0);
				EventManager.Dispatch(this, "MATCH_POINT", "SOUND", true);
			}
			else
				EventManager.Dispatch(this, "MATCH_POINT", "SOUND", false);
		}
		else
			EventManager.Dispatch(this, "MATCH_POINT", "SOUND", false);
	}
	
	[RPC]
	private void UpdateTeamTouch(int p_team, int p_playerId)
	{
		// Drops touches whose team or slot is out of range or whose player is not on the claimed
		// team.
		if(p_team < 0 || p_team >= teamTouches.Length)
			return;
		if(p_playerId < 0 || p_playerId >= ((System.Collections.ICollection)Game.players).Count)
			return;
		if(Game.players[p_playerId].team != p_team)
			return;
		
		if(Game.state == GameStates.INGAME)
		{
			teamTouches[p_team]++;
			lastTeamTouched = p_team;
			
			// A second touch in a row by the same player, or a fourth team touch, is a foul. Three
			// touches by alternating players pass; the fourth gives the point to the other team.
			if(teamTouches[p_team] > 1)
			{
				if(lastCharTouched == p_playerId || teamTouches[p_team] > 3)
				{
					if(p_team == (int)Teams.RED)
						Score((int)Teams.BLUE);
					else
						Score((int)Teams.RED);
				}
			}
		}
		
		// Touching right after one's partner served also gives the other team the point; this
		// check runs in any game state.
		if(lastAction == VolleyActions.SERVING && lastCharTouched == Game.players[p_playerId].partner.id)
		{
			if(p_team == (int)Teams.RED)
				Score((int)Teams.BLUE);
			else
				Score((int)Teams.RED);
		}
		
		lastCharTouched = p_playerId;
		// A touch by one team ends the other's possession, so the other team's counter restarts.
		if(p_team == (int)Teams.RED)
			teamTouches[(int)Teams.BLUE] = 0;
		else
			teamTouches[(int)Teams.RED] = 0;
		
		
		nv.RPC("BroadcastUpdateTeamTouch", RPCMode.Others, teamTouches[0], teamTouches[1], lastCharTouched, lastTeamTouched);
	}
	
	[RPC]
	private void BroadcastUpdateTeamTouch(int p_team1, int p_team2, int p_lastCharTouched, int p_lastTeamTouched)
	{
		teamTouches[(int)Teams.RED] = p_team1;
		teamTouches[(int)Teams.BLUE] = p_team2;
		lastTeamTouched = p_lastTeamTouched;
		lastCharTouched = p_lastCharTouched;
	}
	
	[RPC]
	private void UpdateTeamScore(int p_team)
	{
		if(p_team < 0 || p_team >= score.Length)
			return;
		
		// In single player, points are deducted before the increment, tiered by the higher score:
		// 4-2 deducts 2, 6-3 deducts 3, 10-9 deducts 5, and nothing is deducted below 4 or at 12
		// and above.
		if(SelectionScreenManager.gameType == GameType.SINGLEPLAYER)
		{
			if(score[0] > 3 || score[1] > 3)
			{
				if(score[0] < 5 && score[1] < 5)
					DataManager.LostPoints(Game.user.userId, 2, false, null);
				else if(score[0] < 8 && score[1] < 8)
					DataManager.LostPoints(Game.user.userId, 3, false, null);
				else if(score[0] < 12 && score[1] < 12)
					DataManager.LostPoints(Game.user.userId, 5, false, null);
			}
		}
		
		score[p_team]++;
		lastTeamScored = p_team;
		
		EventManager.Dispatch(this, "SCORE", "GAME", p_team);
		EventManager.Dispatch(this, "CHANGE_SCORE_DISPLAY", "HUD", 0);
		EventManager.Dispatch(this, "SHOW_PLACAR_3D", "HUD", 0);
		// Timed so the sound and the fade land before the REPLAY state that Score schedules at 3.5
		// s.
		EventManager.TimedEvent(2.0f, this, "SOUND_VINHETAS", "SOUND", p_team);
		EventManager.TimedEvent(2.5f, this, "FADE_IN", "HUD", 0);
	}
	
	//the ball touched the ground at p_ballHitPoint: the first vote of a rally in play scores it
	[RPC]
	private void VoteBallGround(Vector3 p_ballHitPoint)
	{
		if(Game.state != GameStates.INGAME && Game.state != GameStates.SERVICE)
			return;
		
		validBallHitPoint = p_ballHitPoint;
		nv.RPC("BallHitGroundAudio", RPCMode.All, validBallHitPoint);
		// The serve's touch comes before INGAME, so a serve nobody touched counts for the server's team.
		if(lastTeamTouched < 0)
			lastTeamTouched = Game.players[lastCharServed].team;
		CalculateScore(validBallHitPoint);
	}
	
	[RPC]
	private void BallHitGroundAudio(Vector3 p_ballPoint){
		EventManager.Dispatch(this, "SOUND_BALL_HIT_GROUND", "SOUND", 0);
		EventManager.Dispatch(this, "EFFECT_BREAK_COURT", "EFFECTS", p_ballPoint);
	}
	
}
