using UnityEngine;
public class CamLookat : MonoBehaviour {
	public Transform t;
	private Transform thisT;
	// Use this for initialization
	void Start () {
		thisT = this.transform;		
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Runs in LateUpdate so the camera aims at where the target ended up this frame.
		thisT.LookAt (t);
	}
} 
