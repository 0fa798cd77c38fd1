/*
 * Fades the panel to clear on click and disables it once the fade completes.
 */
using UnityEngine;

public class InstructionsPanel : MonoBehaviour {

	void OnMouseDown() {
		// Exact equality means clicks during a colour tween are ignored.
		if(guiTexture.color == Color.grey)
			Tween.Add(guiTexture, "color", Color.clear, 1, 0, Transition.OutCubic, delegate(object sender, TweenEvent ev)
			{
				if(ev.type == TweenEvent.COMPLETE)
					guiTexture.enabled = false;
			});
	}
}
