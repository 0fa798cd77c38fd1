/*
 * Plays a soundtrack split into several clips, either in order with wraparound or in a random
 * order that avoids repeats. It moves to the next clip when the current one is within 0.05 seconds
 * of its end. Start scales the source volume by Config.AUDIO_TRILHA, records it in the static
 * originalVolume and starts the first clip; FixedUpdate then watches the remaining time. A
 * listener on the SOUND channel tweens the volume on SOUND_TRACK_FADE events.
 */
using UnityEngine;

public class MultipartedAudio : MonoBehaviour
{

	//////////////////////////////////////////////////////////////
	#region Variables
	//////////////////////////////////////////////////////////////
	
	public AudioSource audioSource;
	public AudioClip[] parts;
	public bool random;
	
	#region Private
	
	float currentTime = 0f;
	float partialTime = 0f;
	int currentPart = 0;
	float totalTime = 0f;
	bool play = false;
	
	int loopCount = 0;
	
	bool[] alreadyPlayed;
	public static float originalVolume =  0.0f;
	
	#endregion
	
	#endregion
	//////////////////////////////////////////////////////////////
	
	
	
	//////////////////////////////////////////////////////////////
	#region Unity Functions
	//////////////////////////////////////////////////////////////
	
	// Use this for initialization
	void Start ()
	{
		EventManager.AddListener(new GlobalHandler(EventListener), "SOUND");
		
		currentPart = 0;
		
		loopCount = 0;
		
		// These flags mark the clips already played in the current random cycle.
		alreadyPlayed = new bool[parts.Length];
		for(int i = 0; i < alreadyPlayed.Length; i++){
			alreadyPlayed[i] = false;
		}
		
		if(random){
			currentPart = Random.Range(0, parts.Length);
		}
		audioSource = audio;
		audioSource.volume *= Config.AUDIO_TRILHA;
		originalVolume = audioSource.volume;
		audioSource.clip = parts[currentPart];
		Play(audioSource.volume);
	}
	
	void FixedUpdate()
	{
		if(play){			
			float timeLeft = (audioSource.clip.length - audioSource.time);
			if(timeLeft <= 0.05f){
				if(random){
					int nextPart = Random.Range(0, parts.Length);
					// With more than one clip, the pick is redrawn until it is neither the clip
					// just played nor one already played this cycle.
					while(parts.Length > 1 && (nextPart == currentPart || alreadyPlayed[nextPart])){
						nextPart = Random.Range(0, parts.Length);
					}
					currentPart = nextPart;
					alreadyPlayed[currentPart] = true;
					loopCount ++;
					
					// After parts.Length-1 random switches every clip has played, so the flags
					// clear and a new cycle starts. With 3 clips and 0 first, picks of 2 then 1
					// bring loopCount to 2, which resets it.
					if(loopCount == parts.Length -1){
						for(int i = 0; i < alreadyPlayed.Length; i++){
							alreadyPlayed[i] = false;
						}
						loopCount = 0;
					}
				}else{
					// In order mode the last clip wraps back to the first.
					if(currentPart < (parts.Length-1)){
						currentPart ++;
					}else{
						currentPart = 0;
					}
				}
				audioSource.clip = parts[currentPart];
				partialTime = 0;
				audioSource.Play();
				
			}else{
				partialTime += Time.fixedDeltaTime;
			}
		}
	}
	//////////////////////////////////////////////////////////////
	
	#endregion
	//////////////////////////////////////////////////////////////
	
	
	
	//////////////////////////////////////////////////////////////
	#region Functions
	//////////////////////////////////////////////////////////////
	public void FadeIn(float p_delay, float p_duration, float p_volume){
		audioSource.Play();
		// Playback starts at the current volume, which is tweened to p_volume after p_delay
		// seconds.
		Tween.Add(audioSource, "volume", p_volume, p_duration, p_delay, Transition.OutCubic);
	}
	public void Play(float p_volume){
		audioSource.volume = p_volume;
		play = true;
		alreadyPlayed[currentPart] = true;
		audioSource.Play();
	}
	
	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset.
	/// </summary>
	void Reset(){
		currentPart = 0;
	}
	

	//////////////////////////////////////////////////////////////
	#endregion
	//////////////////////////////////////////////////////////////
	
	
	
	//////////////////////////////////////////////////////////////
	#region Private Functions
	//////////////////////////////////////////////////////////////

	void EventListener(object sender, GlobalEvent ev){
		switch(ev.name){
		case "SOUND_TRACK_FADE":
			// The event parameter is the target volume, which is reached over one second.
			Tween.Add(audioSource, "volume", (float)ev.param, 1f, Transition.OutCubic);
		break;
		}
	}

	//////////////////////////////////////////////////////////////
	#endregion
	//////////////////////////////////////////////////////////////
}
