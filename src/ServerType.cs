using UnityEngine;

/// <summary>
/// Not a MonoBehaviour, so Unity never calls its Start or Update.
/// </summary>
public class ServerType {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
