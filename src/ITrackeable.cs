/*
 * Contract placing an object on a CatmullRom curve from a point and a ratio, with a reference
 * Transform.
 */
using UnityEngine;

public interface ITrackeable {

	Transform reference { get; set; }

	void PlaceOnCurve(Vector3 p_point, float p_ratio, CatmullRom p_curve);
}
