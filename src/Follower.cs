/*
 * Keeps this object under target each frame, copying its x and z and holding y at 0.
 */
using UnityEngine;

public class Follower : MonoBehaviour 
{
	public Transform target;
	
	// Use this for initialization
	void Start () 
	{

	}
	
	void Update ()
	{
		this.transform.position = new Vector3(target.position.x, 0, target.position.z);
	}
}
