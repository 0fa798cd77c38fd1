/*
 * Contract returning a float influence for a target Transform, with force, rotation and range
 * properties.
 */
using UnityEngine;

public interface IAtractor
{
	float Influence(Transform p_target);
	void OnDrawGizmos();
	Vector3 force { get; set; }
	Vector3 rotation { get; set; }
	float range { get; set; }
}
