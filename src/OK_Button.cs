/*
 * A 3D button that shows one of two faces by tweening its Y rotation, fades a roll-over flare, and
 * rewrites its labels to suit the selection screen and connection type. Rotate turns the button to
 * 180 plus a per-screen offset to show the enable face, or to 360 plus that offset to leave it. A
 * 0.3 s lock blocks a new turn while one is running. RollOver tweens corBrilho and copies it into
 * the flare's _TintColor on each call. ChangeText reads SelectionScreenManager's current screen
 * and the local player's connection type, so both must be set before it runs.
 */
using UnityEngine;

public class OK_Button : Button3D 
{	
	/// <summary>
	/// True after Rotate has turned to the 180-based angle; Rotate checks it so it never repeats a
	/// turn already made.
	/// </summary>
	public bool enableSide;
	
	public GameObject rollOverFlare;
	
	/// <summary>
	/// Set on each accepted Rotate and cleared by a Timer after 0.3 s, the same length as the
	/// tween, so calls made during a turn are dropped.
	/// </summary>
	bool isRotating;
	/// <summary>
	/// True once the fade toward alpha 0.3 has started; keeps repeated hover calls from restarting
	/// the same tween.
	/// </summary>
	bool jaBrilhou;
	/// <summary>
	/// Tween and the flare update find this field by its name string, so renaming it breaks the
	/// fade.
	/// </summary>
	Color corBrilho;
	/// <summary>
	/// Y offsets in degrees, indexed by SelectionScreenManager.telaAtual; needs an entry for every
	/// index that value can take.
	/// </summary>
	public int[] somaRotacaoCenarios;
	public TextMesh textoOkEnable;
	public TextMesh textoSombraOkEnable;
	public TextMesh textoOkDisable;
	public TextMesh textoSombraOkDisable;
	
	public Renderer splashEnable;
	public Renderer splashDisable;
	
	/// <summary>
	/// Only two cases act: enable true while the disable face shows, and enable false while the
	/// enable face shows. Every other call does nothing. With an offset of 90, the targets are 270
	/// for enable and 450 for disable.
	/// </summary>
	public void Rotate( bool enable ) {
		
		if ( !isRotating ) {			
			isRotating = true;
			// Timer resets the field by its name string, so the string must match the field.
			Timer.TimedAttrib( 0.3f, this, "isRotating", false );
			
			if ( enableSide == true && enable == false ) 
			{			
				Tween.Add( transform, "eulerAngles", new Vector3( 0, 360 + somaRotacaoCenarios [ SelectionScreenManager.telaAtual ], 0 ), 0.3f, Transition.OutCubic );
				enableSide = false;								
			}			
			else if ( enableSide == false )
			{
				if ( enable == true ) 
				{			
					Tween.Add( transform, "eulerAngles", new Vector3( 0, 180 + somaRotacaoCenarios [ SelectionScreenManager.telaAtual ], 0), 0.3f, Transition.OutCubic );
					enableSide = true;								
				}
			}
		}
	}	
	
	/// <summary>
	/// A fade starts only when the hover state changes: 0.25 s up to alpha 0.3 on enter, or back to
	/// 0 on leave. The flare colour is written on every call.
	/// </summary>
	public void RollOver( bool isOver )	
	{
		if ( isOver ) 
		{
			if ( jaBrilhou == false ) 
			{
				Tween.Add( this, "corBrilho", new Color( 0.4f, 0.35f, 0.3f, 0.3f ), 0.25f, 0, Transition.OutCubic );
				jaBrilhou = true;
			}
		} 
		else 
		{
			if ( jaBrilhou == true ) 
			{
				Tween.Add( this, "corBrilho", new Color( 0.4f, 0.35f, 0.3f, 0 ), 0.25f, 0, Transition.InCubic);
			}
			// Cleared even when already false, so the next hover always fades in again.
			jaBrilhou = false;	
		}
		
		// Copies corBrilho as it is now, so the flare follows the running tween only as often as
		// RollOver is called.
		rollOverFlare.renderer.material.SetColor( "_TintColor", corBrilho );
	}
	
	/// <summary>
	/// Matches the current screen's type name against four names. Any other screen or connection
	/// type leaves the button unchanged. A client on CharacterSelect or StageSelect gets "wait" on
	/// the enable face and grey emission on both splashes. Every other matched case shows "ok"
	/// everywhere, with a distinct emission on the enable splash and grey on the disable one.
	/// </summary>
	public void ChangeText(){
		// GetType().ToString() returns the full type name, so putting these screen classes in a
		// namespace would stop every branch from matching.
		if( SelectionScreenManager.currentScreen.GetType().ToString() == "TeamSelect" ){
			if( SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.CLIENT ){
				textoOkEnable.text = AllTexts.GetText("ok");
				textoOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkEnable.text = AllTexts.GetText("ok");
				textoSombraOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoOkDisable.text = AllTexts.GetText("ok");
				textoOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkDisable.text = AllTexts.GetText("ok");
				textoSombraOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				splashEnable.material.SetColor("_Emission",new Color (0.1764f, 0.2235f, 0.1607f, 1f));
				splashDisable.material.SetColor("_Emission",new Color (0.3686f, 0.3686f, 0.3686f, 1f));
				
			}else if( SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR ){
				textoOkEnable.text = AllTexts.GetText("ok");
				textoOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkEnable.text = AllTexts.GetText("ok");
				textoSombraOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoOkDisable.text = AllTexts.GetText("ok");
				textoOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkDisable.text = AllTexts.GetText("ok");
				textoSombraOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				splashEnable.material.SetColor("_Emission",new Color (0.1764f, 0.2235f, 0.1607f, 1f));
				splashDisable.material.SetColor("_Emission",new Color (0.3686f, 0.3686f, 0.3686f, 1f));
			}
		}else if( SelectionScreenManager.currentScreen.GetType().ToString() == "CharacterSelect" ){
			if( SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.CLIENT ){
				textoOkEnable.text = AllTexts.GetText("wait");
				textoOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkEnable.text = AllTexts.GetText("wait");
				textoSombraOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoOkDisable.text = AllTexts.GetText("ok");
				textoOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkDisable.text = AllTexts.GetText("ok");
				textoSombraOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				splashEnable.material.SetColor("_Emission",new Color (0.3686f, 0.3686f, 0.3686f, 1f));
				splashDisable.material.SetColor("_Emission",new Color (0.3686f, 0.3686f, 0.3686f, 1f));
				
			}else if( SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR ){
				textoOkEnable.text = AllTexts.GetText("ok");
				textoOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkEnable.text = AllTexts.GetText("ok");
				textoSombraOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoOkDisable.text = AllTexts.GetText("ok");
				textoOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkDisable.text = AllTexts.GetText("ok");
				textoSombraOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				splashEnable.material.SetColor("_Emission",new Color (0.1764f, 0.2235f, 0.1607f, 1f));
				splashDisable.material.SetColor("_Emission",new Color (0.3686f, 0.3686f, 0.3686f, 1f));
			}
		}else if( SelectionScreenManager.currentScreen.GetType().ToString() == "StageSelect" ){
			// The only case that halves the X and Y scale of the enable-face text; every other
			// branch resets it to 1, so a later ChangeText on another screen undoes it.
			if( SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.CLIENT ){
				textoOkEnable.text = AllTexts.GetText("wait");
				textoOkEnable.transform.localScale = new Vector3 (0.5f, 0.5f, 1);
				
				textoSombraOkEnable.text = AllTexts.GetText("wait");
				textoSombraOkEnable.transform.localScale = new Vector3 (0.5f, 0.5f, 1);
				
				textoOkDisable.text = AllTexts.GetText("ok");
				textoOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkDisable.text = AllTexts.GetText("ok");
				textoSombraOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				splashEnable.material.SetColor("_Emission",new Color (0.3686f, 0.3686f, 0.3686f, 1f));
				splashDisable.material.SetColor("_Emission",new Color (0.3686f, 0.3686f, 0.3686f, 1f));
				
				
			}else if( SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR ){
				textoOkEnable.text = AllTexts.GetText("ok");
				textoOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkEnable.text = AllTexts.GetText("ok");
				textoSombraOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoOkDisable.text = AllTexts.GetText("ok");
				textoOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkDisable.text = AllTexts.GetText("ok");
				textoSombraOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				splashEnable.material.SetColor("_Emission",new Color (0.1764f, 0.2235f, 0.1607f, 1f));
				splashDisable.material.SetColor("_Emission",new Color (0.3686f, 0.3686f, 0.3686f, 1f));
			}
		}else if( SelectionScreenManager.currentScreen.GetType().ToString() == "Versus" ){
			if( SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.CLIENT ){
				textoOkEnable.text = AllTexts.GetText("ok");
				textoOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkEnable.text = AllTexts.GetText("ok");
				textoSombraOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoOkDisable.text = AllTexts.GetText("ok");
				textoOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkDisable.text = AllTexts.GetText("ok");
				textoSombraOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				splashEnable.material.SetColor("_Emission",new Color (0.1764f, 0.2235f, 0.1607f, 1f));
				splashDisable.material.SetColor("_Emission",new Color (0.3686f, 0.3686f, 0.3686f, 1f));
				
			}else if( SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR ){
				
				textoOkEnable.text = AllTexts.GetText("ok");
				textoOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkEnable.text = AllTexts.GetText("ok");
				textoSombraOkEnable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoOkDisable.text = AllTexts.GetText("ok");
				textoOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				textoSombraOkDisable.text = AllTexts.GetText("ok");
				textoSombraOkDisable.transform.localScale = new Vector3 (1, 1, 1);
				
				splashEnable.material.SetColor("_Emission",new Color (0.1764f, 0.2235f, 0.1607f, 1f));
				splashDisable.material.SetColor("_Emission",new Color (0.3686f, 0.3686f, 0.3686f, 1f));
			}
		}
		
	}
	
}
