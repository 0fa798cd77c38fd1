// Part of the stand-in for Unity's engine library (UnityEngine.dll): Transform, the hierarchy of
// objects with local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	/// <summary>
	/// Destroy on a Transform marks it destroyed here, so it then compares equal to null while its
	/// object lives on; Unity refuses to destroy a Transform and logs an error.
	/// </summary>
	public sealed class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		private Vector3 localPos = Vector3.zero;
		private Quaternion localRot = Quaternion.identity;
		private Vector3 localScl = Vector3.one;

		internal Transform Root()
		{
			return parentTransform == null ? this : parentTransform.Root();
		}

		#region Hierarchy
		/// <summary>Setting the parent keeps the object where it is in the world.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPos = position;
				Quaternion worldRot = rotation;
				Vector3 worldScale = lossyScale;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPos;
				rotation = worldRot;
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				localScl = new Vector3(Ratio(worldScale.x, parentScale.x), Ratio(worldScale.y, parentScale.y), Ratio(worldScale.z, parentScale.z));
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, where
			// Unity throws its own UnityException.
			return children[index];
		}

		/// <summary>The descendant at a path of child names separated by '/'.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part && !child.destroyed)
					{
						next = child;
						break;
					}
				}
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}
		#endregion

		#region Position, rotation, scale
		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get
			{
				if (parentTransform == null) return localScl;
				Vector3 s = parentTransform.lossyScale;
				return new Vector3(s.x * localScl.x, s.y * localScl.y, s.z * localScl.z);
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		/// <summary>Setting it turns the object by the shortest turn from the world's up to the value.</summary>
		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set
			{
				Vector3 axis = Vector3.Cross(Vector3.up, value);
				float angle = Vector3.Angle(Vector3.up, value);
				rotation = axis.magnitude > 1e-6f ? Quaternion.AngleAxis(angle, axis) : angle > 90f ? Quaternion.AngleAxis(180f, Vector3.right) : Quaternion.identity;
			}
		}
		public Vector3 right { get { return rotation * Vector3.right; } }
		#endregion

		#region Conversions
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPos + localRot * new Vector3(point.x * localScl.x, point.y * localScl.y, point.z * localScl.z);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Ratio(p.x, localScl.x), Ratio(p.y, localScl.y), Ratio(p.z, localScl.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		private static float Ratio(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
		#endregion

		#region Turning
		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction.magnitude > 0f) rotation = Quaternion.LookRotation(direction, worldUp);
		}

		/// <summary>Turns by Euler angles about the object's own axes.</summary>
		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion turn = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRot = localRot * turn;
			else rotation = turn * rotation;
		}

		/// <summary>Turns by an angle about an axis of the object's own.</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			localRot = localRot * Quaternion.AngleAxis(angle, axis);
		}

		/// <summary>The 3.x overload: turns by an angle about a world axis through the object's position.</summary>
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		#endregion
	}
}
