/*
 * Averages the frame rate over each updateInterval seconds and draws the latest average as a label
 * in the top-left corner.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {
	
	float accumulator;
	int frames;
	float timeLeft;
	float currentFrameRate;
	
	public float updateInterval = 0.5f;
	
	// Use this for initialization
	void Start () {
		timeLeft = updateInterval;
	}
	
	// Update is called once per frame
	void Update () {
		timeLeft -= Time.deltaTime;
		// Dividing timeScale by the scaled deltaTime gives real frames per second. At timeScale
		// 0.5, a 0.02 s frame has deltaTime 0.01, and this adds 50.
		accumulator += Time.timeScale/Time.deltaTime;
		++frames;
		
		if(timeLeft <= 0f){
			currentFrameRate = accumulator/frames;
			timeLeft = updateInterval;
			accumulator = 0f;
			frames = 0;
		}
		
	}
	
	void OnGUI(){
		Rect r = new Rect(5,5,30,20);
		GUI.Label(r, currentFrameRate.ToString("f2"));
	}
}
