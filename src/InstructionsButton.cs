/*
 * Clicking this object dispatches OPEN_INSTRUCTIONS on the HUD channel.
 */
using UnityEngine;

public class InstructionsButton : MonoBehaviour {

	void OnMouseDown() {
		EventManager.Dispatch(this, "OPEN_INSTRUCTIONS", "HUD", 0);
	}
}
