// Stand-in for UnityEngine's Transform: position, scale and rotation angles in a parent hierarchy.
// Rotation does not turn children: a world position is the parent's world position plus the
// parent's world scale times the local position.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		private Vector3 localEuler;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get => localEuler; set => localEuler = Normalized(value); }

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
			set => localPosition = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale);
		}

		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 eulerAngles
		{
			// Adding the parent's angles to the local ones matches Unity only when every rotation
			// turns about one shared axis; Unity composes rotations as quaternions.
			get => parentTransform == null ? localEuler : Normalized(parentTransform.eulerAngles + localEuler);
			set => localEulerAngles = parentTransform == null ? value : value - parentTransform.eulerAngles;
		}

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (ReferenceEquals(newParent, parentTransform)) return;
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPosition = position, worldScale = lossyScale, worldEuler = eulerAngles;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
				eulerAngles = worldEuler;
			}
			GameObject.HierarchyChanged(gameObject, wasActive);
		}

		/// <summary>The descendant at a path of child names such as "a/b", inactive ones included.</summary>
		public Transform Find(string path)
		{
			Transform found = this;
			foreach (string part in path.Split('/'))
			{
				found = found.children.Find(child => child.name == part);
				if (found == null) return null;
			}
			return found;
		}

		/// <summary>
		/// Adds each angle to the local one, which matches Unity only for a turn about a single
		/// axis.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) => localEulerAngles += new Vector3(xAngle, yAngle, zAngle);

		private static Vector3 Normalized(Vector3 angles) => new Vector3(Mathf.Repeat(angles.x, 360f), Mathf.Repeat(angles.y, 360f), Mathf.Repeat(angles.z, 360f));
		private static float Divide(float a, float b) => b == 0f ? 0f : a / b;
		private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Divide(a.x, b.x), Divide(a.y, b.y), Divide(a.z, b.z));
	}
}
