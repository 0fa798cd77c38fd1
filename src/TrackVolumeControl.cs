/*
 * Keeps the attached audio source's volume at Config.AUDIO_TRILHA every frame.
 */
using UnityEngine;

public class TrackVolumeControl : MonoBehaviour {
	public AudioSource source;
	
	void Start () {
		source = audio;
	}
	
	void Update () {
		source.volume = 1*Config.AUDIO_TRILHA;
	}
}
