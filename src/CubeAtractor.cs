/*
 * Each frame, moves every target's pending position and rotation by this attractor's force and
 * rotation, scaled by how far the target lies inside a box in the attractor's local space. Update
 * asks Influence for each target. In absolute mode it tweens newInfluence toward 1 on entry and
 * toward 0 on exit; otherwise it copies the influence straight into newInfluence. When active, the
 * scaled force and rotation are added to the target. The inside flag and newInfluence are single
 * fields shared by every target in the loop. OnDrawGizmos outlines the box and the range sphere.
 */
using UnityEngine;

public class CubeAtractor : Atractor, IAtractor
{
	public Vector3 boundries = new Vector3(10, 10, 10);
	public bool absolutInfluence = true;
	public float speedChangeEnter = 1;
	public float speedChangeOut = .5f;
	
	private Vector3	targetLocalPosition;
	private bool	inside;
	/// <summary>
	/// Its name is passed as the string "newInfluence" to Tween.Add in Update, so renaming the
	/// field means changing those strings too.
	/// </summary>
	public float	newInfluence = 0;
	private float	influence;
	
	public Vector3	force { get { return transform.TransformDirection(_force); } set { _force = value; } }
	public Vector3	rotation { get { return _rotation; } set { _rotation = value; } }
	/// <summary>
	/// Setting range also stores its reciprocal in iRange, so the distance falloff can multiply
	/// instead of divide; for example, range 5 gives iRange 0.2.
	/// </summary>
	public float	range { get { return _range; } set { iRange = 1 / (_range = value); } }

	private void	Update()
	{
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i].target != null)
			{
				influence = Influence(targets[i].target);
				
				if (absolutInfluence)
				{
					// In absolute mode Influence returns exactly 1 or 0, so exact comparison
					// holds; the inside flag starts each tween once per crossing instead of every
					// frame.
					if (influence == 1 && !inside)
					{
						Tween.Add(this, "newInfluence", 1f, speedChangeEnter, 0, Transition.OutCubic);
						inside = true;
					}
					else if (influence == 0 && inside)
					{
						Tween.Add(this, "newInfluence", 0f, speedChangeOut, 0, Transition.OutCubic);
						inside = false;
					}
				}
				else
					newInfluence = influence;
				
				if (active)
				{
					// The force getter turns _force into a world direction through this transform,
					// so rotating the attractor rotates the push.
					targets[i].newPosition += this.force * newInfluence;
					targets[i].newRotation += this.rotation * newInfluence;
				}
			}
		}
	}
	
	public float	Influence(Transform p_target)
	{
		targetLocalPosition = transform.InverseTransformPoint(p_target.position);
		Vector3	_localTargetPosition = targetLocalPosition;
		// x and z are compared as absolute values, so the box is symmetric about the origin on
		// those axes, while y is checked signed and only above centerOffset.y.
		targetLocalPosition = MathHelper.VectorAbs(targetLocalPosition);
		
		// Example with boundries (10,10,10) and zero offset: local (-4,3,9) becomes (4,3,9) and is
		// inside, giving 1; local (4,-1,9) fails the y test and gives 0.
		if (targetLocalPosition.x < boundries.x + centerOffset.x
		&& _localTargetPosition.y > 0 + centerOffset.y
		&& _localTargetPosition.y < boundries.y
		&& targetLocalPosition.z < boundries.z + centerOffset.z)
		{
			if (absolutInfluence)
				return 1;
			else
				return 1 - MathHelper.GetPlanarDistance(transform.position, p_target.position) * iRange;
		}
		
		return 0;
	}
	
	public void	OnDrawGizmos()
	{
		Gizmos.color = Color.red;

		// These four edges draw the outline at local y 0; the next group repeats them at
		// boundries.y for the top.
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(-boundries.x, 0, boundries.z)) + centerOffset, transform.TransformPoint(new Vector3(boundries.x, 0, boundries.z)) + centerOffset);
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(-boundries.x, 0, -boundries.z)) + centerOffset, transform.TransformPoint(new Vector3(boundries.x, 0, -boundries.z)) + centerOffset);
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(-boundries.x, 0, -boundries.z)) + centerOffset, transform.TransformPoint(new Vector3(-boundries.x, 0, boundries.z)) + centerOffset);
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(boundries.x, 0, -boundries.z)) + centerOffset, transform.TransformPoint(new Vector3(boundries.x, 0, boundries.z)) + centerOffset);
		
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(-boundries.x, boundries.y, boundries.z)) + centerOffset, transform.TransformPoint(new Vector3(boundries.x, boundries.y, boundries.z)) + centerOffset);
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(-boundries.x, boundries.y, -boundries.z)) + centerOffset, transform.TransformPoint(new Vector3(boundries.x, boundries.y, -boundries.z)) + centerOffset);
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(-boundries.x, boundries.y, -boundries.z)) + centerOffset, transform.TransformPoint(new Vector3(-boundries.x, boundries.y, boundries.z)) + centerOffset);
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(boundries.x, boundries.y, -boundries.z)) + centerOffset, transform.TransformPoint(new Vector3(boundries.x, boundries.y, boundries.z)) + centerOffset);
		
		Gizmos.color = Color.green;
		// The green sphere shows _range, the radius used by the non-absolute falloff.
		Gizmos.DrawWireSphere(transform.position, _range);
	}
}
