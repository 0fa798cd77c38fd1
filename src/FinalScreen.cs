/*
 * Fills the end-of-match screen when it is enabled. It shows localized labels, each slot's
 * character, nick, zero-padded medal count and points gained, and the names of the winning pair
 * chosen from Judge.lastTeamScored. Mouse events on the "SCREEN" channel move a highlight between
 * two buttons and dispatch level loads. On the server it also sends match tracking and writes
 * points for winners and losers through DataManager. CalculateScore derives points from the
 * opposing pair's medals, after zeroing the medals of clients whose userId is not positive.
 */
using UnityEngine;

public class FinalScreen : MonoBehaviour {
	
	public Text3D 		victory;
	public Text3D 		defeat;
	public Text3D 		restartMatch;
	public Text3D 		returnTeamSelect;
	public Text3D[] 	players;
	public Text3D[] 	nicks;
	public TextMesh[]	scores;
	public TextMesh[]	scoresGained;
	public Text3D[]		playersWon;
	
	/// <summary>
	/// Lower and upper bounds that CalculateScore clamps a winning score into; being static, they
	/// are shared by every instance.
	/// </summary>
	public static float baseScore = 1.0f;
	public static float	maxScore = 20.0f;
	
	public Material		greenFont;
	public Material		redFont;
	
	public Transform	highLight;
	public Transform	restartMatchButton;
	public Transform	returnToTeamsButton;
	
	/// <summary>
	/// Listens on the "SCREEN" channel; ev.param must be an SOLVAZAMenuItems value or the cast throws.
	/// </summary>
	void EventListener(object sender, GlobalEvent ev)
	{
		switch(ev.name)
		{
			case "MOUSE_OVER":
			// The highlight glides to the hovered button over 0.4 seconds, and other menu items
			// leave it where it is.
			switch((SOLVAZAMenuItems)ev.param)
			{
				case SOLVAZAMenuItems.RESTART_MATCH:
				Tween.Add(highLight, "position", restartMatchButton.position, 0.4f, 0, Transition.OutCubic);
				break;
				
				case SOLVAZAMenuItems.RETURN_TEAM_SELECT:
				Tween.Add(highLight, "position", returnToTeamsButton.position, 0.4f, 0, Transition.OutCubic);
				break;
			}
			break;
			
			case "MOUSE_CLICK":
			switch((SOLVAZAMenuItems)ev.param)
			{
				case SOLVAZAMenuItems.RESTART_MATCH:
				// Only the server reloads the current level; on a client this click does nothing.
				if(Network.isServer)
					EventManager.Dispatch(this, "LOAD_LEVEL", "GAME", Application.loadedLevelName);
				break;
				
				case SOLVAZAMenuItems.RETURN_TEAM_SELECT:
				EventManager.Dispatch(this, "LOAD_LEVEL", "GAME", "03_selection_screen");
				break;	
			}
			break;
		}
	}
	
	void OnEnable()
	{
		try
		{
			if(SelectionScreenManager.gameType == GameType.SINGLEPLAYER)
				DataManager.LostPoints(Game.user.userId, 0, false, null);
		}
		catch(System.Exception ex)
		{
			WebDebugger.Log("Unknown error: " + ex.Message);
		}
		
		EventManager.AddListener(EventListener, "SCREEN");
		
		// Sets time back to normal speed, so time-based effects on this screen run even if play
		// was slowed or paused before.
		Time.timeScale = 1;
		
		victory.SetText(AllTexts.GetText("victory"));
		defeat.SetText(AllTexts.GetText("defeat"));
		restartMatch.SetText(AllTexts.GetText("restartMatch"));
		returnTeamSelect.SetText(AllTexts.GetText("returnToTeamSelect"));
		
		// Reads slots 0 to MAX_CLIENTS - 1, so players and nicks, and scores and scoresGained
		// below, need at least that many entries.
		for(int i = 0; i < Game.MAX_CLIENTS; i++)
		{
			players[i].SetText(Game.selectedPlayers[i].character.ToString().ToUpper());
			nicks[i].SetText(Game.clients[i].userNick);			
		}
		
		// Reports whether the local client's team is the one that scored last, which this screen
		// treats as the winner.
		SOLVAZATracking.SetMatches(Judge.lastTeamScored == Game.players[Game.client.slotId].team);
		
		// Slots 0 and 1 are shown as team 0's pair, and slots 2 and 3 as the other team's.
		if (Judge.lastTeamScored == 0)
		{
            playersWon[0].SetText(Game.charNames[Game.selectedPlayers[0].character]);
            playersWon[1].SetText(Game.charNames[Game.selectedPlayers[1].character]);
		}
		else
		{
            playersWon[0].SetText(Game.charNames[Game.selectedPlayers[2].character]);
            playersWon[1].SetText(Game.charNames[Game.selectedPlayers[3].character]);
		}
		
		for(int i = 0; i < Game.MAX_CLIENTS; i++)
		{	
			
			string score = Game.clients[i].medals.ToString();
			// Pads to five digits, so 42 medals give "00042"; six or more digits are shown as they
			// are.
			if(score.Length == 1)
				score = "0000" + score;
			else if(score.Length == 2)
				score = "000" + score;
			else if(score.Length == 3)
				score = "00" + score;
			else if(score.Length == 4)
				score = "0" + score;
				
			// Players on the losing team get 0 here, so their label reads "+0".
			int scoreGained = CalculateScore(Game.players[i].team);
			
			scores[i].text = score;
			scoresGained[i].text = "+" +scoreGained;	
			
		}
		
		if (Network.isServer)
		{
			if(Config.CONNECTED_LOBBY == null)
				Config.CONNECTED_LOBBY = "SINGLEPLAYER";
			else if (Config.CONNECTED_LOBBY == "")
				Config.CONNECTED_LOBBY = "SINGLEPLAYER";
			
			if(Config.ROOM_TO_ENTER == null)
				Config.ROOM_TO_ENTER = "LOCAL";
			else if(Config.ROOM_TO_ENTER == "")
				Config.ROOM_TO_ENTER = "LOCAL";
			
			SOLVAZATracking.TrackPartida(	Game.clients[0].userNick, Game.clients[1].userNick,
								 		Game.clients[2].userNick, Game.clients[3].userNick,
										Judge.score[0], Judge.score[1], Config.CONNECTED_LOBBY, Config.ROOM_TO_ENTER);
			
			int medalsTotal = 0;
			
			for(int i = 0; i < Game.MAX_CLIENTS; i++)
			{	
				medalsTotal += Game.clients[i].medals;
			}

			// Winners' ids go first, then the score each winner earned, then the losers' ids and
			// the medal total of all four clients.
			if(Judge.lastTeamScored == 0)
				DataManager.SetPoints(Game.clients[0].userId, Game.clients[1].userId, CalculateScore(Judge.lastTeamScored), Game.clients[2].userId, Game.clients[3].userId, medalsTotal, null);
			else
				DataManager.SetPoints(Game.clients[2].userId, Game.clients[3].userId, CalculateScore(Judge.lastTeamScored), Game.clients[0].userId, Game.clients[1].userId, medalsTotal, null);
		}
	}
	
	/// <summary>
	/// Returns 0 unless p_team is the team that scored last. For that team, the two opponents'
	/// medals are summed, scaled by 0.02 and clamped to [baseScore, maxScore]. With the default
	/// bounds, 750 medals give 15, 20 medals give 0.4 raised to 1, and 2000 give 40 cut to 20. If
	/// both opponents are named "cpu" in any letter case, the result is 0.
	/// </summary>
	private int CalculateScore(int p_team)
	{
		for(int i = 0; i < Game.clients.Length; i++)
		{
			if(Game.clients[i].userId <= 0)
				Game.clients[i].medals = 0;
		}
		
		float score = 0;
		
		if(p_team == 0 && Judge.lastTeamScored == 0)
		{						
			// Because of the OR, one opponent not named "cpu" is enough for the team to earn
			// points.
			if(Game.clients[2].userNick.ToLower() != "cpu" || Game.clients[3].userNick.ToLower() != "cpu")
			{
				score = Game.clients[2].medals + Game.clients[3].medals;
				score *= 0.02f;
				score = Mathf.Clamp(score, baseScore, maxScore);
			}
			else
				score = 0;
			
			return (int)score;
		}
		
		if(p_team == 1 && Judge.lastTeamScored == 1)
		{
			if(Game.clients[0].userNick.ToLower() != "cpu" || Game.clients[1].userNick.ToLower() != "cpu")
			{
				score = Game.clients[0].medals + Game.clients[1].medals;
				score *= 0.02f;
				score = Mathf.Clamp(score, baseScore, maxScore);			
			}
			else
				score = 0;

			return (int)score;
		}
		
		return 0;
	}
}
