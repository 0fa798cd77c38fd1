using UnityEngine;

/// <summary>
/// Class that contains data of a Room that was found on server list on the LobbyScreen
/// </summary>
public class AuxRoom
{
	/// <summary>
	/// Plain data holder for one room listed on the lobby screen; it carries no behaviour.
	/// </summary>
	public string roomName;
	public float maxTime;
}
