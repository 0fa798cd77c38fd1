/*
 * Grows the texture by 5 pixels around its centre while the mouse is inside it, and shrinks it
 * back when the mouse leaves. Width and height are taken at Start. alreadyOn starts each tween
 * only once per enter or leave. The hit test uses the current, possibly tweened, rect.
 */
using UnityEngine;

public class ScaleMouseOver : MonoBehaviour {
	
	GUITexture guiTexture;
	float width, height;
	bool alreadyOn;
	// Use this for initialization
	void Start () {
		guiTexture = base.guiTexture;
		width = guiTexture.pixelInset.width;
		height = guiTexture.pixelInset.height;
		alreadyOn = false;
	}
	
	// Update is called once per frame
	void Update () {
		Rect r = guiTexture.pixelInset; 
		if(r.Contains(SetResolution.screenMousePosition))
		{
			
			if(!alreadyOn)
			{
				alreadyOn = true;
				Tween.Add(guiTexture, "pixelInset", new Rect(guiTexture.pixelInset.x-2.5f, guiTexture.pixelInset.y-2.5f, width+5f, height+5f), 0.1f, 0, Transition.OutInCubic);
			}
		}
		else
		{
			if(alreadyOn)
			{
				alreadyOn = false;
				Tween.Add(guiTexture, "pixelInset", new Rect(guiTexture.pixelInset.x+2.5f, guiTexture.pixelInset.y+2.5f, width, height), 0.1f, 0.0f, Transition.InOutCubic);
			}
		}
	}
}
