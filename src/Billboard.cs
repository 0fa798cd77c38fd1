using UnityEngine;

//usado nos escudos do cenário, faz o escudo sempre olhar pra camera na mesma altura
public class Billboard : MonoBehaviour {
	
	private Transform thisTransform;
	private Vector3 target;
	
	void Start () {
		thisTransform = transform;
	}
	
	void LateUpdate () {
		//copia posição global da camera
		target = CameraManager.activeTransform.position;
		// Keeping the target's height equal to the object's own means it only turns around the
		// vertical axis and never tilts.
		target.y = thisTransform.position.y;
		
		//olha a camera na mesma altura 
		thisTransform.LookAt(target, Vector3.up);
	}
}
