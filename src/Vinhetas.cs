/*
 * Plays an intro sequence. Initialize starts the movie and fades the language choices in over 1 s
 * after an 11 s delay, when enableLanguage also opens. A LANGUAGE_SET event on SCREEN then runs a
 * timed fade sequence, and VINHETA_END loads the main menu.
 */
using UnityEngine;

public class Vinhetas : MonoBehaviour {
	
	public Material vinhetaBranevia;
	public Renderer dark;
	public Renderer olk;
	public TextMesh presentsText;
	public GUITexture[] selectLanguage;
	/// <summary>
	/// Static so it can be read without an instance; false until 11 s after Initialize, and false
	/// again after LANGUAGE_SET.
	/// </summary>
	public static bool enableLanguage;
	
	WWW connection;
	
	public void Initialize () {
		
		enableLanguage = false;
		// Alpha 0 hides the choices until the delayed fade-in below.
		for( int i = 0; i < selectLanguage.Length; i++ ){
			selectLanguage[i].color = new Color( 0.5f, 0.5f, 0.5f, 0f );
		}
		
		vinhetaBranevia.SetColor("_Emission", new Color( 0.5f, 0.5f, 0.5f, 1 ));
		AllTexts.Initialize ();
		
		EventManager.AddListener( new GlobalHandler( EventListener ), "SCREEN" );
		
		for( int i = 0; i < selectLanguage.Length; i++ ){
			Tween.Add( selectLanguage[i], "color", new Color( 0.5f, 0.5f, 0.5f, 1f ), 1f, 11, Transition.OutCubic );
		}
		
		Timer.TimedFunction( 11f, this, "EnableLanguage" );
		
		// At 9 s the movie material's emission changes from grey to black.
		Timer.TimedFunction( 9, this , "SetMovieColor" );
		
		(vinhetaBranevia.mainTexture as MovieTexture).Play();
	}
	
	
	void SetMovieColor(){
		vinhetaBranevia.SetColor("_Emission", new Color( 0, 0, 0, 1 ));
	}
	
	void EnableLanguage(){
		enableLanguage = true;
	}
	
	void SetText() {
		presentsText.text = AllTexts.GetText("presents");
	}
	
	void Update () {
		AllTexts.Update ();
	}
	
	/// <summary>
	/// Timeline in seconds after LANGUAGE_SET: choices fade out over 1; at 2.8 dark turns black and
	/// olk white; dark fades clear from 3 to 4 as the presents text appears; dark fades back to
	/// black from 5 to 6; the text clears at 6; VINHETA_END fires at 7.
	/// </summary>
	void EventListener( object sender, GlobalEvent evt ) {
		switch( evt.name ) {
		case "VINHETA_END":
			LoadManager.LoadLevel( "02_main_menu" );
			break;
			
		case "LANGUAGE_SET":
			enableLanguage = false;
			for( int i = 0; i < selectLanguage.Length; i++ ){
				Tween.Add( selectLanguage[i], "color", new Color( 0.5f, 0.5f, 0.5f, 0f ), 1f, Transition.OutCubic );
			}
			Timer.TimedAttrib( 2.8f, dark.material, "color", Color.black );
			Timer.TimedAttrib( 2.8f, olk.material, "color", Color.white );
			Tween.Add( dark.material, "color", new Color( 0, 0, 0, 0 ), 1, 3, Transition.OutCubic );
			Tween.Add( dark.material, "color", Color.black, 1, 5, Transition.OutCubic );
			Timer.TimedFunction( 3, this, "SetText" );
			Timer.TimedAttrib( 6, presentsText, "text", "" );
			EventManager.TimedEvent( 7.0f, this, "VINHETA_END", "SCREEN" );
			break;
		}
	}
}
