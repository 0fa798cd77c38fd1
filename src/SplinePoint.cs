using UnityEngine;

//===================================================================
// SplinePoint
// Holds point and tangent information for a Hermite Spline
// Created from a sample of Catmul-Rom splines
//===================================================================

public class SplinePoint
{
	/// <summary>
	/// Position on the curve at the sampled ratio.
	/// </summary>
	public Vector3 point;
	/// <summary>
	/// Tangent at that position.
	/// </summary>
	public Vector3 derivative;
	
	public SplinePoint() { point = Vector3.zero; derivative = Vector3.zero; }
}
