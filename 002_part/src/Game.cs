using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Match controller of the game scene. For now only the state the other scripts share through it.
/// </summary>
public class Game : MonoBehaviour {
	#region Constants
	public const int MAX_CLIENTS = 4;//players in a match, one per slot
	#endregion
	
	#region Static Variables
	public static Client client;//this session
	public static UserData user;//this session's user
	public static UserData[] clients;//users by slot id, built by the selection screen
	public static SelectedPlayer[] selectedPlayers;//characters and uniforms by slot id, built by the selection screen
	public static VolleyPlayer[] players = new VolleyPlayer[MAX_CLIENTS];//players by slot id
	public static Ball2 ball;
	public static GameStates state;
	public static string travelCamera;//name of the court's travelling camera
	public static Dictionary<Characters, string> charNames = new Dictionary<Characters, string>();//shown name of each character
	public static int maxPoints;//points that end the match
	public static float inactivityTime;//seconds since the local player's last input
	#endregion
}
