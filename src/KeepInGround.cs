/*
 * Keeps the object's height at 0.05 every frame, leaving x and z free.
 */
using UnityEngine;

public class KeepInGround : MonoBehaviour {

	Transform transform;

	void Start() {
		transform = base.transform;
	}

	void Update() {
		transform.position = new Vector3(transform.position.x, 0.05f, transform.position.z);
	}
}
