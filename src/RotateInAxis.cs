/*
 * Rotates the object each frame about its local axes, at axis degrees per second.
 */
using UnityEngine;

public class RotateInAxis : MonoBehaviour {

	public Vector3 axis;

	Transform transform;

	void Start() {
		transform = base.transform;
	}

	void Update() {
		transform.Rotate(axis * Time.deltaTime, Space.Self);
	}
}
