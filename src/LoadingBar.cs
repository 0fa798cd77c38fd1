/*
 * Scales the first child on x by a 0 to 1 fraction to show progress.
 */
using UnityEngine;

public class LoadingBar : MonoBehaviour {

	public Transform bar;
	
	// Use this for initialization
	void Start () {
		bar = transform.GetChild(0);
		bar.localScale = new Vector3(0, 1, 1);
	}
	
	public void UpdateBar(float p_percentage){
		if(bar)
			bar.localScale = new Vector3(p_percentage, 1, 1);
	}
	
	public void ResetBar(){
		bar.localScale = new Vector3(0, 1, 1);
	}
}
