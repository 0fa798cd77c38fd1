/*
 * Loops crowd animations: each entry's clip plays for its time in seconds, then cross-fades over
 * 0.3 s to the next, wrapping to the first. With no entries the component disables itself.
 */
using UnityEngine;

[System.Serializable]
public class TorcidaSt 
{
	public string name;
	public float time;

	public TorcidaSt() {}	
}

public class Torcida : MonoBehaviour {
	
	public TorcidaSt[] torcida;
	int i;
	Animation animation;
	float timer;
	
	void Start()
	{
		if(torcida.Length > 0)
		{
			i = 0;
			animation = base.animation;
			animation.CrossFade(torcida[i].name);
		}
		else
			enabled = false;
	}
	
	void Update()
	{
		if(torcida.Length > 0)
		{
			if(timer >= torcida[i].time){
				if(i < torcida.Length - 1)
					i++;
				else
					i = 0;
				
				animation.CrossFade(torcida[i].name, 0.3f);
				timer = 0.0f;
			}
			else
				timer += Time.deltaTime;
		}
		else
			enabled = false;
	}
}
