using UnityEngine;

//rotaciona os pneus dos carros de acordo com a velocidade dele
//parent: carros
public class carWheelRotation : MonoBehaviour {

	/// <summary>
	/// Called through BroadcastMessage from carsManager; it turns 2 degrees on x per unit of speed
	/// each frame.
	/// </summary>
	void Wheels (float currentSpeed) {
		transform.Rotate(new Vector3(2.0f, 0.0f, 0.0f) * currentSpeed);
	}
}
