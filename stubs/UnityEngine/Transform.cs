// Part of the plain Unity stand-in (not Unity's code): Transform and RectTransform, a real hierarchy of local
// position / rotation / scale, with world values composed through the parents as Unity documents them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{


	/// <summary>
	/// Each node keeps its local pose and its parent and child links. World position, rotation and
	/// lossy scale are found by walking up the parents. SetParent moves the node between child
	/// lists, can keep its world pose, and then calls World.Reconcile.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = newParent == null ? scale : Divide(scale, newParent.lossyScale);
			}
			World.Reconcile(gameObject);
		}

		internal void ReplaceWith(Transform other)
		{
			other.localPosition = localPosition;
			other.localRotation = localRotation;
			other.localScale = localScale;
			other.parentTransform = parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = other;
			other.children.AddRange(children);
			foreach (Transform c in children) c.parentTransform = other;
			other.gameObject = gameObject;
			gameObject.components[0] = other;
			if (gameObject.inScene) World.components[World.components.IndexOf(this)] = other;
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		private Vector3 ToParent(Vector3 p) { return localPosition + localRotation * Vector3.Scale(localScale, p); }
		private Vector3 FromParent(Vector3 p) { return Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale); }
		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Vector3 TransformPoint(Vector3 p) { p = ToParent(p); return parentTransform == null ? p : parentTransform.TransformPoint(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return FromParent(parentTransform == null ? p : parentTransform.InverseTransformPoint(p)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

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
		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
			else rotation = Quaternion.Euler(eulers) * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
	}

	/// <summary>A UI transform: a size (sizeDelta) around a centred pivot.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// Here rect comes from sizeDelta alone, around a centred pivot. In Unity it also depends
		/// on pivot and anchors, so the two agree only with pivot (0.5, 0.5) and anchors that meet
		/// at one point.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
