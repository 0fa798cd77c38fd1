/*
 * Controls the AudioSource on its own object for one music track. Initialize sets the clip and
 * volume, and the fades tween that source's volume along an OutCubic curve.
 */
using UnityEngine;

public class SoundNode : MonoBehaviour {
	
	public void Initialize (AudioClip p_clip, float p_volume){
		audio.clip = p_clip;
		audio.volume = p_volume;
	}
	
	public void FadeIn(float p_delay, float p_volume, float p_fadeTime){
		// AudioSource.Play restarts the clip from the beginning at zero volume. The tween then
		// raises the volume after p_delay.
		audio.volume = 0;
		audio.Play();
		Tween.Add(audio, "volume", p_volume, p_fadeTime, p_delay, Transition.OutCubic);
	}
	
	public void FadeIn(float p_delay, float p_volume, float p_fadeTime, bool loop){
		audio.loop = loop;
		FadeIn(p_delay, p_volume, p_fadeTime);
	}

	public void Play(float p_volume){
		audio.volume = p_volume;
		audio.Play();
	}
	
	/// <summary>
	/// Only lowers the volume to 0 and leaves the source playing.
	/// </summary>
	public void FadeOut(float p_delay, float p_fadeTime){
		Tween.Add(audio, "volume", 0f, p_fadeTime, p_delay, Transition.OutCubic, delegate(object sender, TweenEvent ev){
	});
	}
}
