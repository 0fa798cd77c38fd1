/*
 * Works as an on-screen button that picks the gameplay camera. Each frame it pins its GUI texture
 * to the right screen edge, at a height taken from SetResolution, and tweens it 5 pixels larger
 * while the mouse is over it. A left click records its camera's name in CameraManager and
 * dispatches CHANGE_CAMERA on the HUD channel. Every button listens on that channel and shows its
 * on texture only when the dispatched name matches its own camera.
 */
using UnityEngine;

public class ChangeCameraButton : MonoBehaviour {

	public Camera camera;
	public Vector2 offset;
	public Texture2D on, off;
	private Rect auxRect, original;
	private bool animating, over;
	
	// Use this for initialization
	void Start () {
		EventManager.AddListener(EventListener, "HUD");
		over = false;
		animating = false;
		auxRect = guiTexture.pixelInset;
		original = auxRect;
		guiTexture.texture = off;
	}
	
	// Update is called once per frame
	void Update () {
		// Top reference: a fraction of the screen height when the camera viewport is offset, else
		// the full height; offset.x is measured from the right edge.
		float yOffset =0;
		if(SetResolution.yCamera>0)
			yOffset = SetResolution.heightCamera*Screen.height;
		else
			yOffset = Screen.height;

		// While a hover tween runs, the rect is left to the tween; the Timer clears animating
		// after the same 0.1 s, and the 2.5 shift keeps the growth centred.
		if(!animating)
		{
			if(over)
			{
				auxRect.x = Screen.width+offset.x-2.5f;
				auxRect.y = yOffset+offset.y-2.5f;
				auxRect.width = original.width+5f;
				auxRect.height = original.height+5f;
			}
			else
			{
				auxRect.x = Screen.width+offset.x;
				auxRect.y = yOffset+offset.y;
				auxRect.width = original.width;
				auxRect.height = original.height;
			}
			
			guiTexture.pixelInset = auxRect;
		}

		
		if(guiTexture.HitTest(SetResolution.screenMousePosition))
		{
			if(Input.GetMouseButton(0))
			{
				CameraManager.gamePlayCamera = camera.name;
				EventManager.Dispatch(this, "CHANGE_CAMERA", "HUD", camera.name);
			}
			if(!over)
			{
				over = true;
				animating = true;
				Tween.Add(guiTexture, "pixelInset", new Rect(Screen.width+offset.x-2.5f, yOffset+offset.y-2.5f, original.width+5f, original.height+5f), 0.1f, 0, Transition.OutInCubic);
				Timer.TimedAttrib(0.1f, this, "animating", false);
			}
		}
		else
		{
			if(over)
			{
				over = false;
				animating = true;
				Tween.Add(guiTexture, "pixelInset", new Rect(Screen.width+offset.x, yOffset+offset.y, original.width, original.height), 0.1f, 0.0f, Transition.InOutCubic);
				Timer.TimedAttrib(0.1f, this, "animating", false);
			}
		}
			
	}
	
	private void EventListener(object sender, GlobalEvent ev) {
		switch(ev.name)
		{
			case "CHANGE_CAMERA":
				if(ev.param.ToString() == camera.name)
					guiTexture.texture = on;
				else
					guiTexture.texture = off;
			break;
		}
	}
}
