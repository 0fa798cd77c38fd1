/*
 * A 2D back button whose texture follows hover and left-click; its text and shadow text slide in
 * and out with it.
 */
using UnityEngine;

public class Return_Button : Button2D {
	
	public GUIText texto;
	public GUIText sombraTexto;
	public Texture2D textureBackInativo;
	
	#region implemented abstract members of Button
	
	/// <summary>
	/// Hit-tests against SetResolution.selectionScreenAux, not the raw mouse position; the clicked
	/// texture needs the pointer over the button while button 0 is held.
	/// </summary>
	public override void RefreshState ()
	{
		
		if (thisGUITexture.HitTest(SetResolution.selectionScreenAux)) {
			if (Input.GetMouseButton(0)) {
				thisGUITexture.texture = clickedTexture2D;
			} else {
				thisGUITexture.texture = mouseOverTexture2D;
			}
		} else {
			thisGUITexture.texture = normalTexture2D;
		}
		
	}
	
	
	/// <summary>
	/// Activates the object before tweening so the slide-in is visible; the shadow ends 2 px below
	/// the text (-31 against -29).
	/// </summary>
	public void MotionShow() {
		gameObject.SetActiveRecursively( true );
		Tween.Add( thisGUITexture, "pixelInset", new Rect( thisGUITexture.pixelInset.x, -80, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height ), 0.2f, Transition.OutCubic );
		Tween.Add( texto, "pixelOffset", new Vector2( texto.pixelOffset.x, -29 ), 0.2f, Transition.OutCubic );
		Tween.Add( sombraTexto, "pixelOffset", new Vector2( sombraTexto.pixelOffset.x, -31 ), 0.2f, Transition.OutCubic );
	}
	
	
	/// <summary>
	/// Slides back to inset y 0 but leaves the object active; the shadow again ends 2 px below the
	/// text (15 against 17).
	/// </summary>
	public void MotionHide() {
		Tween.Add( thisGUITexture, "pixelInset", new Rect( thisGUITexture.pixelInset.x, 0, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height ), 0.2f, Transition.InCubic );
		Tween.Add( texto, "pixelOffset", new Vector2( texto.pixelOffset.x, 17f ), 0.2f, Transition.InCubic );
		Tween.Add( sombraTexto, "pixelOffset", new Vector2( sombraTexto.pixelOffset.x, 15f ), 0.2f, Transition.InCubic );
	}
	
	#endregion

}
