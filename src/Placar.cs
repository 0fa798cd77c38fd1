/*
 * Shows the four player names and each team's score as two digits. The score text is copied into a
 * "drop" child label under each score. Start expects names to hold four entries and every score
 * text to have a "drop" child.
 */
using UnityEngine;

public class Placar : MonoBehaviour {
	
	public GUIText[] names;
	public GUIText[] score;
	GUIText[] scoresDrop, namesDrop;
	
	// Use this for initialization
	void Start () {
		EventManager.AddListener(EventListener, "HUD");
		scoresDrop = new GUIText[score.Length];
		
		for(int i = 0; i < 4; i++)
			names[i].text = Game.charNames[Game.selectedPlayers[i].character];
		
		for(int i = 0 ; i < score.Length; i++)
		{
			scoresDrop[i] = score[i].transform.Find("drop").guiText;
			
		}
		
			
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void EventListener(object sender, GlobalEvent ev) {
		switch(ev.name)
		{
			case "CHANGE_SCORE_DISPLAY":
				string red, blue;
			red = Judge.score[(int)Teams.RED].ToString();
				blue = Judge.score[(int)Teams.BLUE].ToString();
				
				// Pads single digits: a score of 7 shows "07", while 12 stays "12".
				if(red.Length < 2)
					red = "0"+red;
				
				if(blue.Length < 2)
					blue = "0"+blue;
				
				score[(int)Teams.RED].text = red;
				score[(int)Teams.BLUE].text = blue;
				scoresDrop[(int)Teams.RED].text = score[(int)Teams.RED].text;
				scoresDrop[(int)Teams.BLUE].text = score[(int)Teams.BLUE].text;
				break;
		}
	}
}
