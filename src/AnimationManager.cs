/*
 * Maps keys of any type to named animation clips and cross-fades a Unity Animation to the clip
 * registered under the current key value. Callers register entries first, optionally setting each
 * clip's speed and wrap mode. Update then looks up the entry for key.value and cross-fades to it,
 * and the getters read the same table.
 */
using System.Collections.Generic;
using UnityEngine;

class AnimationManager
{
	
	
}


public struct AnimationInfo
{
	public string name;
	public float fadeTime;
	public PlayMode playMode;
	
	/// <summary>
	/// Uses a 0.3 second fade and PlayMode.StopSameLayer, which stops other clips on the same layer
	/// during the cross-fade.
	/// </summary>
	public AnimationInfo(string p_name)
	{
		name     = p_name;
		fadeTime = 0.3f;
		playMode = PlayMode.StopSameLayer;
	}
	
	public AnimationInfo(string p_name, float p_fadeTime)
	{
		name     = p_name;
		fadeTime = p_fadeTime;
		playMode = PlayMode.StopSameLayer;
	}
	
	public AnimationInfo(string p_name, float p_fadeTime, PlayMode p_mode)
	{
		name     = p_name;
		fadeTime = p_fadeTime;
		playMode = p_mode;
	}
}

public class AnimationManager<TKey>
{
	public Dictionary<TKey, AnimationInfo> animationTable;
	private	Animation animation;
	private GenericKey<TKey> key;
	private GenericKey<TKey> oldKey;
	
	public AnimationManager(int p_size, Animation p_source, GenericKey<TKey> p_referenceKey)
	{
		animationTable		= new Dictionary<TKey, AnimationInfo>(p_size);
		animation   		= p_source;
		key					= new GenericKey<TKey>();
		oldKey				= new GenericKey<TKey>();
		key					= p_referenceKey;
		oldKey.value		= key.value;
	}
	
	~AnimationManager()
	{
	}
	
	public void Register(TKey p_key, AnimationInfo p_anim)
	{
		// The first registration for a key wins, and a later one with the same key is silently
		// ignored.
		if(!animationTable.ContainsKey(p_key))
			animationTable.Add(p_key, p_anim);
	}
	
	public void Register(TKey p_key, AnimationInfo p_anim, float p_speed, WrapMode p_wrapMode)
	{
		Register(p_key, p_anim);
		
		// The name is read back from the table, so for a duplicate key the speed and wrap mode go
		// to the clip stored first, not to p_anim.
		animation[ animationTable[p_key].name ].wrapMode = p_wrapMode;
		animation[ animationTable[p_key].name ].speed   = p_speed;
	}
	
	public void Register(TKey p_key, string p_anim, float p_speed, WrapMode p_wrapMode)
	{
		AnimationInfo animInfo = new AnimationInfo(p_anim);
		Register(p_key, animInfo, p_speed, p_wrapMode);
	}
	
	public void Update()
	{
		// Throws KeyNotFoundException if nothing was registered for the current key value.
		AnimationInfo anim = animationTable[key.value];
		animation.CrossFade(anim.name, anim.fadeTime, anim.playMode);
		oldKey.value = key.value;
	}
	
	public float GetDuration(TKey p_key)
	{
		return 0.0f;
	}
	
	public string GetCurrent()
	{
		return animationTable[key.value].name;
	}

	public float GetNormalizedTime(TKey p_key)
	{
		return animation[ animationTable[p_key].name ].normalizedTime;
	}
}
