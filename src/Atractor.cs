/*
 * Prepares an attractor once at Start by resolving target components, inverting the range and
 * turning the centre offset into world space.
 */
using UnityEngine;

public class Atractor : MonoBehaviour
{
		public Transform transform;
		
		public Vector3 centerOffset;
		
		public float smoothFactor;

		protected float iRange;
		public float _range;
		
		protected IAtractable[] targets;
		public Vector3 _force;

		public Vector3 _rotation;
		
		public bool active;
		
		public GameObject[] targetObjects;

		
		protected void Start()
		{
			
			transform = base.transform;
			targets = new IAtractable[ targetObjects.Length ];

			// A _range of 0 gives infinity here rather than an exception.
			iRange = 1 / _range;
			
			for (int i = 0; i < targetObjects.Length; i++ )
			{
				// A target object lacking the component leaves a null entry.
				targets[i] = (IAtractable) targetObjects[i].GetComponent("IAtractable");
			}
			
			
			centerOffset = transform.TransformDirection( centerOffset );
			
		}
}
