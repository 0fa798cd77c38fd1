using UnityEngine;

public class Randomize {
	private float randomziedValue;
	private bool loopRandom;
	public Randomize()
	{
		loopRandom = false;
	}
	
	public float Random(bool p_loop)
	{
		if(!loopRandom)
		{
			randomziedValue = UnityEngine.Random.Range(0.0f, 1.0f);
			loopRandom = true;
		}
		return randomziedValue;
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
