/*
 * Texture button pinned to the top-left corner. It switches between normal, hover and pressed
 * textures, and on mouse release over it dispatches GO_BACK and a MOUSE_CLICK for the GO_BACK menu
 * item.
 */
using UnityEngine;

public class GoBackButton : MonoBehaviour 
{
	public Texture2D	normal;
	public Texture2D	over;
	public Texture2D	activeTexture;
		
	void Start()
	{
		this.guiTexture.texture = normal;
		// GUI texture coordinates start at the bottom, so Screen.height minus the inset height
		// puts the top edge flush with the top of the screen.
		this.guiTexture.pixelInset = new Rect(	0, Screen.height - this.guiTexture.pixelInset.height,
												this.guiTexture.pixelInset.width,	 this.guiTexture.pixelInset.height);
	}
	
	void Update()
	{
	    if( this.guiTexture.HitTest(SetResolution.screenMousePosition))
		{
			if(Input.GetMouseButton(0))
			{
				this.guiTexture.texture = activeTexture;
			}
			else
			{
				this.guiTexture.texture = over;
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				EventManager.Dispatch(this, "GO_BACK", "SCREEN");
                EventManager.Dispatch(this, "MOUSE_CLICK", "SCREEN", SOLVAZAMenuItems.GO_BACK);
			}
		}
		else
		{
		    this.guiTexture.texture = normal;
		}
	}
}
