/*
 * Shakes the net on NET_ANIMATION only if the ball moves faster than 2 units per second. The clip
 * is picked by the side of the ball's target. Update cross-fades it each frame until its time
 * reaches its length.
 */
using UnityEngine;

public class Net : MonoBehaviour {
	
	private bool animating;
	private string currentAnim;
	private Animation thisAnimation;
	
	void Start () {
		animating = false;
		thisAnimation =	animation;
		EventManager.AddListener(EventListener, "GAME");
	}
	
	void EventListener(object sender, GlobalEvent ev) {
		switch(ev.name)
		{
			case "NET_ANIMATION":
				if(Game.ball.velocity.magnitude > 2f)
				{
					animating = true;
					if(Court.GetSide(Game.ball.target) == CourtSides.POSITIVE)
						currentAnim = "sacudida1";
					else
						currentAnim = "sacudida2";
				}
				break;
		}
	}
	
	void Update () {
		if(animating)
		{
			thisAnimation.CrossFade(currentAnim);
			if(thisAnimation[currentAnim].time >= thisAnimation[currentAnim].length)
				animating = false;
		}
	}
}
