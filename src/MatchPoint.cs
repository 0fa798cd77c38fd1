/*
 * On MATCH_POINT it shows the texture, tweens it to grey and then to clear, and hides it when the
 * clear tween completes.
 */
using UnityEngine;

public class MatchPoint : MonoBehaviour
{	
	void Start()
	{
		EventManager.AddListener(EventListener, "HUD");
	}
	
	void EventListener(object sender, GlobalEvent ev) {
		switch(ev.name)
		{
		case "MATCH_POINT":
				guiTexture.enabled = true;
				Tween.Add(guiTexture, "color", Color.grey, 1f, 0, Transition.OutCubic);
				Tween.Add(guiTexture, "color", Color.clear, 1, 5, Transition.OutCubic, delegate(object s, TweenEvent evt)
				{
					if(evt.type == TweenEvent.COMPLETE)
						guiTexture.enabled = false;
				});
		break;
		}
	}
}
