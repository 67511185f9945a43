// Stand-in for Unity's Transform and RectTransform: a hierarchy of local positions, rotations and scales,
// with the world pose worked out through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		internal Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = Quaternion.Inverse(localRotation) * ((parentTransform == null ? point : parentTransform.InverseTransformPoint(point)) - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Vector3 move = new Vector3(x, y, z);
			position += relativeTo == Space.World ? move : rotation * move;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		// A direct child of that name.
		public Transform Find(string name)
		{
			// A name containing slashes is compared whole here, whereas Unity reads it as a path
			// down to a deeper descendant.
			foreach(Transform child in children)
			{
				if(child.name == name)
					return child;
			}
			return null;
		}

		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if(parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if(newParent != null)
				newParent.children.Add(this);
			if(worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = newParent == null ? scale : new Vector3(scale.x / newParent.lossyScale.x, scale.y / newParent.lossyScale.y, scale.z / newParent.lossyScale.z);
			}
		}

		public void SetAsLastSibling()
		{
			if(parentTransform != null)
			{
				parentTransform.children.Remove(this);
				parentTransform.children.Add(this);
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
	}
}
