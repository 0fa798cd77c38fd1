using UnityEngine;

/// <summary>
/// A character's shadow, drawn by a child camera whose CharacterShadowHelper relays the camera's
/// callbacks here. Nothing in the game tells what the shadow pass sets up and restores, so both
/// calls do nothing.
/// </summary>
public class CharacterShadow : MonoBehaviour {
	
	//before the shadow camera culls
	public void OnPreCull () {
	}
	
	//after the shadow camera renders
	public void OnPostRender () {
	}
}
