/*
 * A 2D mute toggle. It flips AudioListener.volume between 0 and 1, stores the choice in
 * PlayerPrefs under disableAudio, and swaps the icon to match.
 */
using UnityEngine;

public class SoundButton : Button2D {
	
	public GUITexture desenho;
	public Texture2D texturaLigado;
	public Texture2D texturaDesligado;
	
	
	#region implemented abstract members of Button
	
	/// <summary>
	/// Picks the icon from the current volume first, so it stays correct if the volume changed
	/// elsewhere; the icon's inset copies the button's x, width and height.
	/// </summary>
	public void MotionShow() {
		
		if( AudioListener.volume == 0 ){
			desenho.texture = texturaDesligado;
		} else {
			desenho.texture = texturaLigado;
		}
		
		gameObject.SetActiveRecursively( true );
		Tween.Add( thisGUITexture, "pixelInset", new Rect( thisGUITexture.pixelInset.x, -40, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height ), 0.2f, Transition.OutCubic );
		Tween.Add( desenho, "pixelInset", new Rect( thisGUITexture.pixelInset.x, -40, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height ), 0.2f, Transition.OutCubic );
	}
	
	
	public void MotionHide() {
		Tween.Add( thisGUITexture, "pixelInset", new Rect( thisGUITexture.pixelInset.x, 0, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height ), 0.2f, Transition.InCubic );
		Tween.Add( desenho, "pixelInset", new Rect( thisGUITexture.pixelInset.x, 0, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height ), 0.2f, Transition.InCubic );
	}
	
	public override void Click() {
		// Stores 2 for sound on and 1 for off. Any volume above zero counts as on, so clicking at
		// a partial volume mutes.
		if( AudioListener.volume == 0 ){
			AudioListener.volume = 1;
			PlayerPrefs.SetInt( "disableAudio", 2 );
			desenho.texture = texturaLigado;
		} else {
			PlayerPrefs.SetInt( "disableAudio", 1 );
			AudioListener.volume = 0;
			desenho.texture = texturaDesligado;
		}
	}
	
	#endregion

}
