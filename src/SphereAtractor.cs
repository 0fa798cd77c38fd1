/*
 * Pushes targets by force and rotation scaled by an influence that falls off linearly with
 * distance from the transform position plus centerOffset. Only positive influence is applied, so
 * targets beyond range are unaffected.
 */
using UnityEngine;

public class SphereAtractor : Atractor, IAtractor
{
	void	Start()
	{
		base.Start();
	}

	private void	Update()
	{
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i].target != null)
			{
				float influence = Influence(targets[i].target);
				
				if (influence > 0 && active)
				{
					targets[i].newPosition += this.force * influence;
					targets[i].newRotation += this.rotation * influence;					
				}
			}
		}
	}
	
	public float	Influence(Transform p_target)
	{
		// With range 10, a distance of 3 gives 0.7; distances of 10 or more give 0 or less, which
		// Update skips.
		return 1 - MathHelper.GetPlanarDistance(transform.position + centerOffset, p_target.position) * iRange;
	}

	public Vector3 force { get { return transform.TransformDirection(_force); } set { _force = value; } }
	public Vector3 rotation { get { return _rotation; } set { _rotation = value; } }
	public float range { get { return _range; } set { iRange = 1 / (_range = value); } }
	
	public void	OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// The sphere is drawn at the same offset centre Influence measures from, with radius
		// _range.
		Gizmos.DrawWireSphere(transform.position + centerOffset, _range);
	}
}
