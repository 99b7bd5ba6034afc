// Plain stand-in for the Unity engine: Transform, the parent/child hierarchy and its poses.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space {
		World, Self
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting the parent keeps the world pose.
		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		/// <summary>
		/// SetParent is internal here, unlike Unity's public Transform.SetParent, so code outside
		/// the assembly can only reparent through the parent property.
		/// </summary>
		internal void SetParent(Transform value, bool worldPositionStays) {
			for (Transform t = value; t; t = t.parentTransform) {
				if (t == this) {
					return;
				}
			}
			Vector3 p = position;
			Quaternion r = rotation;
			Vector3 s = lossyScale;
			if (parentTransform) {
				parentTransform.children.Remove(this);
			}
			parentTransform = value ? value : null;
			if (parentTransform) {
				parentTransform.children.Add(this);
			}
			if (worldPositionStays) {
				position = p;
				rotation = r;
				localScale = parentTransform ? Divide(s, parentTransform.lossyScale) : s;
			}
		}

		public Transform root {
			get { return parentTransform ? parentTransform.root : this; }
		}

		public Vector3 position {
			get { return parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation {
			get { return parentTransform ? parentTransform.rotation * localRotation : localRotation; }
			set { localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 lossyScale {
			get { return parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		static Vector3 Divide(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parentTransform ? parentTransform.TransformPoint(local) : local;
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = parentTransform ? parentTransform.InverseTransformPoint(p) : p;
			return Divide(Quaternion.Inverse(localRotation) * (local - localPosition), localScale);
		}

		public Vector3 TransformDirection(Vector3 d) {
			return rotation * d;
		}

		public Vector3 InverseTransformDirection(Vector3 d) {
			return Quaternion.Inverse(rotation) * d;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public void Translate(float x, float y, float z) {
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 eulerAngles) {
			localRotation = localRotation * Quaternion.Euler(eulerAngles);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public bool IsChildOf(Transform parent) {
			for (Transform t = this; t; t = t.parentTransform) {
				if (t == parent) {
					return true;
				}
			}
			return false;
		}

		// Visits the direct children (a copy, so the hierarchy may change meanwhile).
		public IEnumerator GetEnumerator() {
			return new List<Transform>(children).GetEnumerator();
		}
	}
}
