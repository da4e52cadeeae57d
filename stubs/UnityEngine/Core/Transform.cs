// Engine stand-in: Transform, the hierarchy and the local and world pose.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;
		Vector3 localPositionValue = new Vector3(0, 0, 0);
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = new Vector3(1, 1, 1);

		protected Transform() { }

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			SetParentRaw(p);
			if (worldPositionStays) { position = pos; rotation = rot; localScale = Divide(scale, p != null ? p.lossyScale : Vector3.one); }
		}
		internal void SetParentRaw(Transform p)
		{
			parentValue?.children.Remove(this);
			parentValue = p;
			p?.children.Add(this);
		}
		internal void CopyPose(Transform other)
		{
			localPositionValue = other.localPositionValue; localRotationValue = other.localRotationValue; localScaleValue = other.localScaleValue;
		}
		static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
		public void SetAsLastSibling() { if (parentValue == null) return; parentValue.children.Remove(this); parentValue.children.Add(this); }

		/// <summary>A child by name, or by a path "A/B" below this transform.</summary>
		public Transform Find(string path)
		{
			if (path == null) return null;
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = Quaternion.Normalize(value); } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { Vector3 v = localRotationValue * Vector3.Scale(localScaleValue, p) + localPositionValue; return parentValue == null ? v : parentValue.TransformPoint(v); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentValue == null ? p : parentValue.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(localRotationValue) * (v - localPositionValue), localScaleValue);
		}

		public void Rotate(Vector3 euler) { localRotation = localRotationValue * Quaternion.Euler(euler); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
