using UnityEngine;

public class PlayerMark : MonoBehaviour {
	/// <summary>
	/// The transform.
	/// </summary>
	private Transform transform;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// Cached once so Update skips the base.transform lookup every frame.
		transform = base.transform;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		// Scaling 360 degrees by deltaTime gives one full turn per second at any frame rate;
		// negative spins the other way.
		transform.Rotate (Vector3.up, -360 * Time.deltaTime);
	}
}
