using UnityEngine;

public class GameServer : MonoBehaviour {
	/// <summary>
	/// Null until other code assigns it; this class never fills it.
	/// </summary>
	public static Client[] allPlayers = null;
	// Use this for initialization
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
