/*
 * Pushes targets by force and rotation scaled by an influence that falls off linearly with the
 * perpendicular distance from a line through the transform along its local x axis. When limit is
 * nonzero, the line is cut to the segment where the absolute local x of the target is below limit.
 * Update applies only positive influence and also copies smoothFactor into each affected target's
 * smoothCoeficient.
 */
using UnityEngine;

public class LineAtractor : Atractor, IAtractor
{
	public float	limit = 0;
	
	void	Start()
	{
		// Forwards to Atractor's Start so the base setup still runs alongside this class's own
		// Start.
		base.Start();
	}

	private void	Update()
	{
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i].target != null)
			{
				float influence = Influence(targets[i].target);
				
				// Targets beyond range get zero or negative influence, so they are skipped rather
				// than pushed the other way.
				if (influence > 0 && active)
				{
					targets[i].newPosition += this.force * influence;
					targets[i].newRotation += this.rotation * influence;
					
					targets[i].smoothCoeficient = smoothFactor;
				}
			}
		}
	}
	
	public float	Influence(Transform p_target)
	{
		Vector3 toTarget = p_target.position - transform.position;
		// TransformDirection ignores scale, so this stays a unit vector and alongLine below is a
		// true distance.
		Vector3 lineDirection = transform.TransformDirection(Vector3.right);
		
		float alongLine = Vector3.Dot(toTarget, lineDirection);
		// closestPoint is the foot of the perpendicular from the target onto the line, so the
		// distance below is measured at right angles to the line.
		Vector3 closestPoint = transform.position + alongLine * lineDirection;
		
		// With limit 0 the line is unbounded; for example, with range 5 and perpendicular distance
		// 2, influence is 1 - 2 * 0.2 = 0.6.
		if (limit == 0)
			return 1 - Vector3.Distance(closestPoint, p_target.position) * iRange;
		else
		if (Mathf.Abs(transform.InverseTransformPoint(p_target.position).x) < limit)
			return 1 - Vector3.Distance(closestPoint, p_target.position) * iRange;
		
		// Outside the limited segment this returns -1, which Update's positive-influence check
		// rejects.
		return -1;
	}

	public void	OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		// Draws the two edges of the band at local z ±range, spanning ±limit, or ±30 when there is
		// no limit.
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(limit > 0 ? limit : 30, 0, _range)), transform.TransformPoint(new Vector3(limit > 0 ? -limit : -30, 0, _range)));
		Gizmos.DrawLine(transform.TransformPoint(new Vector3(limit > 0 ? limit : 30, 0, -_range)), transform.TransformPoint(new Vector3(limit > 0 ? -limit : -30, 0, -_range)));
	}
	
	public Vector3	force { get { return transform.TransformDirection(_force); } set { _force = value; } }
	public Vector3	rotation { get { return _rotation; } set { _rotation = value; } }
	public float	range { get { return _range; } set { iRange = 1 / (_range = value); } }
}
