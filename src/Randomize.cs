/*
 * Random(bool) returns the same 0 to 1 value on every call until Clear; its argument is ignored.
 * Random() draws fresh each call.
 */
using UnityEngine;

public class Randomize {
	private float randomizedValue;
	private bool loopRandom;
	public Randomize()
	{
		loopRandom = false;
	}
	
	public float Random(bool p_loop)
	{
		if(!loopRandom)
		{
			randomizedValue = UnityEngine.Random.Range(0.0f, 1.0f);
			loopRandom = true;
		}
		return randomizedValue;
	}
	
	public float Random()
	{
		return UnityEngine.Random.Range(0.0f, 1.0f);
	}
	
	public void Clear()
	{
		loopRandom = false;
	}
}
