// Stand-in for Unity's engine (UnityEngine): Transform (hierarchy and local/world position, rotation and scale).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Transform, this one has no GetChild and cannot be walked with foreach over
	/// its children, so code that lists children that way needs childCount and Find here.
	/// </summary>
	public sealed class Transform : Component
	{
		Vector3 localPositionValue = Vector3.zero;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get => localPositionValue;
			set => localPositionValue = value;
		}

		public Quaternion localRotation
		{
			get => localRotationValue;
			set => localRotationValue = value;
		}

		public Vector3 localScale
		{
			get => localScaleValue;
			set => localScaleValue = value;
		}

		public Vector3 localEulerAngles
		{
			get => localRotationValue.ToEuler();
			set => localRotationValue = Quaternion.Euler(value);
		}

		public Vector3 position
		{
			get => parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
			set => localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
			set => localRotationValue = parentValue == null ? value : parentValue.rotation.Inverse() * value;
		}

		public Vector3 eulerAngles
		{
			get => rotation.ToEuler();
			set => rotation = Quaternion.Euler(value);
		}

		// World scale, composed through the parents (rotation ignored, as Unity's lossyScale approximates).
		internal Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

		// Setting the parent keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get => parentValue;
			set
			{
				if (value == parentValue)
					return;
				for (Transform t = value; t != null; t = t.parentValue)
					if (t == this)
					{
						Debug.LogError("Cannot make " + name + " a child of its own descendant.");
						return;
					}
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				Attach(value);
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				Engine.Refresh(gameObject);
			}
		}

		public int childCount => children.Count;

		public Transform FindChild(string name) => Find(name);

		// Finds a direct child by name; "a/b" descends. For the game's FindChild and start/'s scene wiring.
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
					if (child.name == part)
					{
						next = child;
						break;
					}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localRotationValue * Vector3.Scale(localScaleValue, point) + localPositionValue;
			return parentValue == null ? p : parentValue.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentValue == null ? point : parentValue.InverseTransformPoint(point);
			p = localRotationValue.Inverse() * (p - localPositionValue);
			return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
		}

		static float Divide(float a, float b) => b == 0f ? 0f : a / b;

		internal Transform Root()
		{
			Transform t = this;
			while (t.parentValue != null)
				t = t.parentValue;
			return t;
		}

		// Re-parents without keeping the world position.
		internal void Attach(Transform newParent)
		{
			parentValue?.children.Remove(this);
			parentValue = newParent;
			newParent?.children.Add(this);
		}

		internal void CopyLocal(Transform source)
		{
			localPositionValue = source.localPositionValue;
			localRotationValue = source.localRotationValue;
			localScaleValue = source.localScaleValue;
		}
	}
}
