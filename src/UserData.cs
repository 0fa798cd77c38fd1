/*
 * Holds one user's profile, room and connection fields with defaults, userNick taken from AllTexts
 * for the key visitor.
 */
using UnityEngine;

/// <summary>
/// This class represents a User's data and is used on the Users array
/// </summary>
public class UserData 
{	
	public bool ready 			= false;
	public int  userId 			= 0;
	public string userEmail		= "";
	public string userNick   = AllTexts.GetText("visitor");
    public int rankingPosition = 0;
	public int victoryCount 	= 0;
	public int gamesPlayed 		= 0;
    public int medals            = 0;
	/// <summary>
	/// ChatControl and LobbyServer compare this with a message's sender or a disconnecting player
	/// to find which user a connection belongs to.
	/// </summary>
	public NetworkPlayer netPlayer;
	public bool     controlRoom;
	
	public bool     inRoom      = false;
	public string 	roomName 	= "";
	public int 		type 		= 0;
	public string 	ip 			= "255.255.255.0";
	public int      port 		= 0;
	
	public Ping 	ping = null;
    public float    waitForPingTest = 5;
	public float 	lastPing = 0;
	public float 	pingAcc = 0;
	public bool 	pingEnabled = true;
	public int 		pingsDone = 9;
	public int 		pingFailed = 0;
}
