/*
 * Plays sound effects and music in response to named EventManager events on the "SOUND" and
 * "SCREEN" channels. Start indexes the inspector-assigned clips by name into the static gameSounds
 * table. PlaySound and the music cases look clips up in that table by key. Each looping music
 * track gets its own child object with an AudioSource and a SoundNode. CreateSound builds these
 * and stores them in the static soundNodes table under the same name, and later events fade those
 * nodes in and out. Start creates both tables before it registers the listeners.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System;
public class SoundManager : MonoBehaviour {
	
	public static Hashtable gameSounds;
	public static Hashtable soundNodes;
	/// <summary>
	/// Sized 12, but only indices 1 to 9 are ever drawn. Index 0 is never set.
	/// </summary>
	private bool[] selectedSelectionSounds;
	
	public AudioClip[] allGameSounds;
	
	/// <summary>
	/// True while the fast track is the audible one. MATCH_POINT toggles it, and SOUND_VINHETAS
	/// reads it to pick which track comes back.
	/// </summary>
	bool matchPointTrack;
	
	void Start () {
		gameSounds = new Hashtable();
		soundNodes = new Hashtable();
		gameSounds.Clear();
		selectedSelectionSounds = new bool[12];
		
		matchPointTrack = false;
		for(int i = 0; i < allGameSounds.Length; i++){
			// Hashtable.Add throws if two assigned clips share a name. That would end Start before
			// the listeners below are registered.
			gameSounds.Add(allGameSounds[i].name, allGameSounds[i]);
		}

		EventManager.AddListener(new GlobalHandler(EventListenerGame), "SOUND");
		EventManager.AddListener(new GlobalHandler(EventListenerMenus), "SCREEN");

		// When this scene is loaded, the character-select loop starts through the same
		// SOUND_CHARACTER_SELECT case used by other senders.
		if (Application.loadedLevelName == "03_selection_screen") {
			EventManager.Dispatch(this, "SOUND_CHARACTER_SELECT", "SOUND", 0);
		}
	}
	
	/// <summary>
	/// ev.param varies by case: a player index for hit and jump sounds, an AudioClip for the game
	/// tracks, a bool for MATCH_POINT and a clip name for SOUND_AMBIENCE.
	/// </summary>
	public void EventListenerGame(object sender, GlobalEvent ev){
		switch (ev.name) {

            #region Som de acao em jogo
            case "SOUND_NORMAL_HIT":
			// About 70% of normal hits add a shout. Random.Range excludes its int maximum, so male
			// shouts are grito1 to grito11 and female ones are gritoFem1 to gritoFem4.
			float rand = UnityEngine.Random.Range(0, 1f);
			if(rand < 0.7f){
					if(!Game.players[(int)ev.param].atributtes.girl){
				int randInt = UnityEngine.Random.Range(1, 12);
				PlaySound("grito" + randInt.ToString(), 0.2f);
					}else{
				int randInt = UnityEngine.Random.Range(1, 5);
				PlaySound("gritoFem" + randInt.ToString(), 0.4f);
					}
			}
				// The pass sound always plays and is one of bola passe1 to bola passe8.
				int randInt2 = UnityEngine.Random.Range(1, 9);
			PlaySound("bola passe" + randInt2.ToString(), 1);
			break;
			
			case "SOUND_CORTADA_HIT":

				// Picks one of cortada1 to cortada5.
				int randInt3 = UnityEngine.Random.Range(1, 6);
			PlaySound("cortada" + randInt3.ToString(), 1);

			float rand3 = UnityEngine.Random.Range(0, 1f);
			if(rand3 < 0.7f){
					if(!Game.players[(int)ev.param].atributtes.girl){
				int randInt = UnityEngine.Random.Range(1, 12);
				PlaySound("grito" + randInt.ToString(), 0.2f);
					}else{
				int randInt = UnityEngine.Random.Range(1, 5);
				PlaySound("gritoFem" + randInt.ToString(), 0.4f);
					}
			}

			break;
			
			case "SOUND_BALL_HIT_GROUND":
			
			// Picks one of bolaChao1 to bolaChao3.
			int randInt4 = UnityEngine.Random.Range(1, 4);
			PlaySound("bolaChao" + randInt4.ToString(), 1);
			
			break;
			#endregion
			
			case "SOUND_GAME_TRACK":
			// FadeIn resets the volume set by Initialize to 0. It then tweens to 0.4 scaled by
			// Config.AUDIO_TRILHA over 0.2 s.
			CreateSound("soundTrack", transform);
			((SoundNode)soundNodes["soundTrack"]).Initialize((AudioClip)ev.param, 0.4f);
			((SoundNode)soundNodes["soundTrack"]).FadeIn(0, 0.4f*Config.AUDIO_TRILHA, 0.2f);
			break;
			
			case "SOUND_CREATE_FAST_TRACK":
			// The fast track is only prepared here, not played. MATCH_POINT fades it in later.
			CreateSound("soundTrackFast", transform);
			((SoundNode)soundNodes["soundTrackFast"]).Initialize((AudioClip)ev.param, 0.4f);
			break;
			
			
			case "MATCH_POINT":
				if((bool)ev.param){
					// Both tracks must exist. The flag stops a repeated event from redoing the
					// swap: a first true switches to the fast track, and a second true does
					// nothing.
					if(soundNodes.ContainsKey("soundTrackFast") && soundNodes.ContainsKey("soundTrack") && !matchPointTrack){
						((SoundNode)soundNodes["soundTrackFast"]).FadeIn(0, 0.4f*Config.AUDIO_TRILHA, 0.2f);
						((SoundNode)soundNodes["soundTrack"]).FadeOut(0, 0.2f);
						matchPointTrack = true;
					}
				}else{
					if(soundNodes.ContainsKey("soundTrackFast") && soundNodes.ContainsKey("soundTrack") && matchPointTrack){
						((SoundNode)soundNodes["soundTrack"]).FadeIn(0, 0.4f*Config.AUDIO_TRILHA, 0.2f);
						((SoundNode)soundNodes["soundTrackFast"]).FadeOut(0, 0.2f);
						matchPointTrack = false;
				}
			}
			break;

			// Both game tracks must already exist, or the cast gives null and the FadeOut call
			// throws.
			case "SOUND_END_SCREEN":
			((SoundNode)soundNodes["soundTrack"]).FadeOut(0, 1);
			((SoundNode)soundNodes["soundTrackFast"]).FadeOut(0, 0.2f);
			
			CreateSound("Loop2", transform);
			((SoundNode)soundNodes["Loop2"]).Initialize((AudioClip)gameSounds["Loop2"], 0.6f);
			((SoundNode)soundNodes["Loop2"]).FadeIn(0, 0.5f, 0.2f);
			break;
			
			case "SOUND_MENUS_TRACK":
			CreateSound("trackMenu", transform);
			((SoundNode)soundNodes["trackMenu"]).Initialize((AudioClip)gameSounds["trackMenu"], 0.6f);
			((SoundNode)soundNodes["trackMenu"]).FadeIn(0, 0.6f*Config.AUDIO_TRILHA, 0.2f);

			((SoundNode)soundNodes["trackMenu"]).gameObject.AddComponent("TrackVolumeControl");
			break;
			
			
			case "SOUND_VINHETAS":

			int score = Judge.score[0]+Judge.score[1];
			// A jingle plays only when the total score is a nonzero multiple of 6. Scores 4 and 2
			// give 6 and play it, while 3 and 2 give 5 and play nothing.
			if(score%6==0 && score!=0){
				float rand2 = UnityEngine.Random.Range(0f,1f);
				string vinheta = "obvorix";
				
				// Both tracks fade out and restart with a 3 s delay. Only the one that was
				// audible, chosen by matchPointTrack, gets a target of 0.4.
				float targetTrack1VolumeVinheta = matchPointTrack ? 0f:0.4f;
				float targetTrack2VolumeVinheta = matchPointTrack ? 0.4f:0;
					
				((SoundNode)soundNodes["soundTrack"]).FadeOut(0, 0.5f);
				((SoundNode)soundNodes["soundTrack"]).FadeIn(3, targetTrack1VolumeVinheta*Config.AUDIO_TRILHA, 0.5f);
				((SoundNode)soundNodes["soundTrackFast"]).FadeOut(0, 0.5f);
				((SoundNode)soundNodes["soundTrackFast"]).FadeIn(3, targetTrack2VolumeVinheta*Config.AUDIO_TRILHA, 0.5f); 

				if(rand2 < 1f){
					vinheta = "obvorix";
				}
				PlaySound("oferecimento", 1);
				// Timer calls PlaySound by name 2 s after "oferecimento". The HUD is told which
				// jingle to show.
				Timer.TimedFunction(2f, this, "PlaySound", vinheta, 1f);
				EventManager.Dispatch(this, "SHOW_VINHETA", "HUD", vinheta);
			}
			break;
			
			case "SOUND_PLAYER_JUMP":
			float randjump = UnityEngine.Random.Range(0, 1f);
			if(randjump < 0.7f){
					if(!Game.players[(int)ev.param].atributtes.girl){
				int randInt = UnityEngine.Random.Range(1, 12);
				PlaySound("grito" + randInt.ToString(), 0.2f);
					}else{
				int randInt = UnityEngine.Random.Range(1, 5);
				PlaySound("gritoFem" + randInt.ToString(), 0.4f);
					}
			}
			break;
			
			case "SOUND_AMBIENCE":

			// The param's text is both the node name and the clip key, so that clip must be among
			// allGameSounds.
			string sound = ev.param.ToString();
			CreateSound(sound, transform);
			((SoundNode)soundNodes[sound]).Initialize((AudioClip)gameSounds[sound], 0.6f);
			((SoundNode)soundNodes[sound]).FadeIn(0, 0.6f, 0.4f);
			break;
			
			case "SOUND_STAGE_SELECT":
			((SoundNode)soundNodes["Loop6"]).FadeOut(0, 1);
			
			// Reusing an existing node avoids the duplicate-key throw in CreateSound when the
			// screen is entered again. Loop6 must already exist for the fade-out above.
			if(!soundNodes.ContainsKey("Loop3")){
				CreateSound("Loop3", transform);
				((SoundNode)soundNodes["Loop3"]).Initialize((AudioClip)gameSounds["Loop3"], 0.6f);
				((SoundNode)soundNodes["Loop3"]).FadeIn(0, 0.4f, 0.4f);}
			else{
				((SoundNode)soundNodes["Loop3"]).FadeIn(0, 0.4f, 0.4f);}
			break;
			
			case "SOUND_CHARACTER_SELECT":
			if(!soundNodes.ContainsKey("Loop6")){
				CreateSound("Loop6", transform);
				((SoundNode)soundNodes["Loop6"]).Initialize((AudioClip)gameSounds["Loop6"], 0.6f);
				((SoundNode)soundNodes["Loop6"]).FadeIn(0, 0.6f, 0.4f);}
			else{
				((SoundNode)soundNodes["Loop6"]).FadeIn(0, 0.6f, 0.4f);}
			break;
			
			case "SOUND_VERSUS_SCREEN":
			((SoundNode)soundNodes["Loop3"]).FadeOut(0, 0.5f);
			
			if(!soundNodes.ContainsKey("Loop5")){
				CreateSound("Loop5", transform);
				((SoundNode)soundNodes["Loop5"]).Initialize((AudioClip)gameSounds["Loop5"], 0.6f);
				((SoundNode)soundNodes["Loop5"]).FadeIn(0, 0.4f, 0.4f);}
			else{
				((SoundNode)soundNodes["Loop5"]).FadeIn(0, 0.4f, 0.4f);}
			break;

			
			case "SOUND_VERSUS_FX":

			PlaySound("vs", 1f);

			break;
			
			case "SOUND_CHARACTER_OVER":

			PlaySound("characterOver", .6f);

			break;
			
			case "SOUND_CHARACTER_SELECTED":

			PlaySound("characterSelected", 1f);

			break;
			}
	}

	void EventListenerMenus(object sender, GlobalEvent ev){
		switch (ev.name) {
			case "MOUSE_CLICK":

			PlaySound("click", 0.6f);

			break;
			
			case "MAIN_MENU":

			// The intro is scaled by the music volume here and again by the effects volume inside
			// PlaySound. The menu track event follows 3.57 s later.
			PlaySound("introMenu", 1* Config.AUDIO_TRILHA);
			EventManager.TimedEvent(3.57f, this, "SOUND_MENUS_TRACK", "SOUND", 0);
			break;
			
			case "SOUND_MENUS_PASSAGE":

			PlaySound("menusPassage", 1);

			break;
			
			case "LOAD_CHARACTER_SELECTION_SCREEN":

				// If trackMenu was never created, FadeOut throws on null. The catch logs it, and
				// the ok sound has already played.
				try{
				PlaySound("okSound", 1);


				((SoundNode)soundNodes["trackMenu"]).FadeOut(0, 2f);
				}catch(Exception e){
					WebDebugger.Log(("SoundManager error: "+e.Message));
				}

			break;
			
			case "SOUND_OK_BUTTON":

			PlaySound("okSound", 1);

			break;
			
			case "SOUND_PLAYER_SELECTED":
				// Parameters below 17 use the male shouts. Only numbers not yet flagged are drawn,
				// and both ranges share one flag array; once a range is all flagged, the flags clear.
				if((int)ev.param<17){
			      // IndexOf over indices 1 to 9 finds no false once every male shout was used, and
			      // then all flags reset. After grito1 to grito9 have all played, the next pick
			      // starts fresh.
			      if(System.Array.IndexOf(selectedSelectionSounds, false, 1, 9) < 0) System.Array.Clear(selectedSelectionSounds, 0, selectedSelectionSounds.Length);
			      int selectedBoySoundNumber = UnityEngine.Random.Range(1, 10);
			      // Redraws until it lands on an unflagged number. The reset above ensures one
			      // exists.
			      while(selectedSelectionSounds[selectedBoySoundNumber]){
			        selectedBoySoundNumber =  UnityEngine.Random.Range(1, 10);
			      }
			      
			      selectedSelectionSounds[selectedBoySoundNumber] = true;
			      PlaySound("grito"+selectedBoySoundNumber, 0.4f);
				}else{
				  // Checks indices 1 to 4, matching the gritoFem1 to gritoFem4 draw below.
				  if(System.Array.IndexOf(selectedSelectionSounds, false, 1, 4) < 0) System.Array.Clear(selectedSelectionSounds, 0, selectedSelectionSounds.Length);
					int selectedGirlSoundNumber = UnityEngine.Random.Range(1, 5);
			      while(selectedSelectionSounds[selectedGirlSoundNumber]){
			        selectedGirlSoundNumber =  UnityEngine.Random.Range(1, 5);
			      }
			      
			      selectedSelectionSounds[selectedGirlSoundNumber] = true;
			      PlaySound("gritoFem"+selectedGirlSoundNumber, 0.6f);
				}
			break;
			}

	}

	/// <summary>
	/// Builds a looping child object that does not play on awake and registers its SoundNode under
	/// p_name. Hashtable.Add throws if that name is already registered.
	/// </summary>
	public void CreateSound(string p_name, Transform p_parent){
		GameObject nodeObject = new GameObject(p_name);
		
		nodeObject.transform.parent = p_parent;
		nodeObject.AddComponent("AudioSource");
		nodeObject.audio.playOnAwake = false;
		nodeObject.audio.loop = true;
		nodeObject.AddComponent("SoundNode");

		SoundNode node = (SoundNode)nodeObject.GetComponent("SoundNode");
		soundNodes.Add(p_name, node);
	}
	
	
	public void PlaySound(string p_name, float volume){
		
		// The volume is multiplied by Config.AUDIO_EFEITOS. With both at 1, the clip plays at full
		// volume.
		audio.PlayOneShot((AudioClip)gameSounds[p_name], (volume*Config.AUDIO_EFEITOS));
	}

    public void PlaySoundAtPoint(string p_name, float volume, Vector3 p_position)
    {
        // Unlike PlaySound, this applies no effects-volume scaling. The clip plays from a
        // temporary source at p_position.
        AudioSource.PlayClipAtPoint((AudioClip)gameSounds[p_name], p_position, volume);
    }
}
