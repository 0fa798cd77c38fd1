/*
 * Turns mouse enter, exit and release on this object's collider into SCREEN events carrying
 * menuItem. It can also wobble the item around its Y axis while the pointer is over it.
 */
using UnityEngine;

public class SOLVAZAMenuItem : MonoBehaviour {
	public SOLVAZAMenuItems menuItem;
	public bool shakeOnOver;
	public float shakeSpeed;
	public float maxAngle;
	bool mouseIsOver;
	Vector3 originalPosition;
	Quaternion originalRotation;
	Transform thisTransform;
	float delta;
	float originalYEuler;
	
	// Use this for initialization
	void Start () {
		delta = 0;
		thisTransform = this.transform;
		originalPosition = thisTransform.position;
		originalRotation = thisTransform.rotation;
		originalYEuler = thisTransform.localEulerAngles.y;
	}
	
	// Update is called once per frame
	void Update () {
		if(shakeOnOver && mouseIsOver){
			delta += shakeSpeed * Time.deltaTime;
			// delta advances shakeSpeed radians per second, so the Y angle swings between
			// originalYEuler - maxAngle and originalYEuler + maxAngle.
			thisTransform.localEulerAngles = new Vector3(thisTransform.localEulerAngles.x, Mathf.Sin(delta) * maxAngle + originalYEuler, thisTransform.localEulerAngles.z);
		}
	}
	
	void OnMouseEnter(){
		EventManager.Dispatch(this, "MOUSE_OVER", "SCREEN", menuItem);
		mouseIsOver = true;
	}
	
	void OnMouseExit(){
		if(shakeOnOver){
			// Restores the pose saved in Start so the item is not left tilted mid-swing.
			thisTransform.position = originalPosition;
			thisTransform.rotation = originalRotation;
		}
		
		mouseIsOver = false;
		
		EventManager.Dispatch(this, "MOUSE_EXIT", "SCREEN");
	}
	
	void OnMouseUp(){
		EventManager.Dispatch(this, "MOUSE_CLICK", "SCREEN", menuItem);
	}
}
