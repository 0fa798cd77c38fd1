/*
 * Builds a Catmull-Rom curve through the child transforms at Start. Then, each frame while active,
 * it projects every tracked target onto the straight line from the first to the last node to get a
 * ratio, samples the curve there and hands the point to the target. OnDrawGizmos rebuilds the
 * curve on its own, so the editor view does not depend on Start having run.
 */
using UnityEngine;

public class Track : MonoBehaviour {

	public bool active;
	public int maxTargets;

	public FixedList targets;
	protected CatmullRom curve;
	protected SplinePoint splinePoint;
	protected float ratio;
	protected Transform[] nodes;
	protected Transform transform;
	
	public void Start()
	{
		transform = base.transform;
		nodes = new Transform[ transform.childCount ];
		targets = new FixedList(maxTargets);
		curve = new CatmullRom( nodes.Length );
		
		for (int i=0; i < nodes.Length; i++)
		{
			nodes[i] = transform.GetChild(i);
			curve.Push(nodes[i].position);
		}
	}
	public void Update()
	{
		if (active)
		{
			for (int i=0; i < targets.Count ; i++)
			{
				ITrackeable rt = (ITrackeable) targets[i];
			
				// D is the target projected onto the first-to-last chord; with nodes 10 apart and
				// D 4 from the last node, ratio = 1 - 4/10 = 0.6.
				Vector3 dirAB = rt.reference.position - nodes[0].position;
				Vector3 dirAC = Vector3.Normalize( nodes[nodes.Length -1].position - nodes[0].position );
				float dotAD = Vector3.Dot( dirAB, dirAC );				
				Vector3 pointD = nodes[0].position + dotAD * dirAC;
				float distDC = Vector3.Distance( nodes[nodes.Length -1].position, pointD );
				ratio = 1 - distDC / Vector3.Distance( nodes[0].position, nodes[nodes.Length -1].position );
				
				curve.Sample( ratio, out splinePoint );
				
				rt.PlaceOnCurve( splinePoint.point, ratio, curve );
			}
		}
	}
	
	private SplinePoint gizmoSample1;
	
	void OnDrawGizmos () 
	{
	        Gizmos.color = Color.green;
		
		curve = new CatmullRom ( base.transform.childCount );
		transform = base.transform;
		nodes = new Transform[ transform.childCount ];
		
		for (int i=0; i < nodes.Length; i++)
		{
			nodes[i] = transform.GetChild(i);
			curve.Push(nodes[i].position);
		}
		
		// Draws 300 short tangent ticks, with pos running from 0 up to but not including 1.
		for (float f = 0 ; f < 300 ; f++ )
		{
			float pos = f / 300;
			curve.Sample (pos, out gizmoSample1 );	
			
			Gizmos.DrawLine(gizmoSample1.point, gizmoSample1.point + Vector3.Normalize (gizmoSample1.derivative) * 0.5f);
		}
	}
}
