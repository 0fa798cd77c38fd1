/*
 * Contract exposing a target Transform, pending position and rotation vectors, and a smoothing
 * coefficient.
 */
using UnityEngine;

public interface IAtractable
{
	Transform target { get; set; }
	Vector3 newPosition { get; set; }
	Vector3 newRotation { get; set; }
	float smoothCoeficient { get; set; }
}
