// Part of the engine stand-in: Camera, with a real projection (screen origin bottom-left, Screen size).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		/// <summary>Nothing sets a camera orthographic: every camera is a perspective one.</summary>
		public bool orthographic { get { return false; } }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask { get; set; } = -1;

		bool customProjection; Matrix4x4 projectionValue;

		static int ScreenW { get { return Screen.width; } }
		static int ScreenH { get { return Screen.height; } }

		/// <summary>The first enabled camera whose object is tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public Rect pixelRect
		{
			get { Rect r = rect; float x0 = Mathf.Clamp01(r.xMin), y0 = Mathf.Clamp01(r.yMin), x1 = Mathf.Clamp01(r.xMax), y1 = Mathf.Clamp01(r.yMax);
				return new Rect(x0 * ScreenW, y0 * ScreenH, (x1 - x0) * ScreenW, (y1 - y0) * ScreenH); }
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect
		{
			get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 16f / 9f; }
		}

		/// <summary>The perspective matrix from the camera's settings until one is set.</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (customProjection) return projectionValue;
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set { projectionValue = value; customProjection = true; }
		}
		public void ResetProjectionMatrix() { customProjection = false; }

		/// <summary>World to camera space, camera looking down -z (OpenGL convention, as in the engine).</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
				m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
				return m;
			}
		}
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(c.x, c.y, c.z, 1f);
			float w = clip.w == 0f ? 1e-7f : clip.w;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -c.z);
		}
		/// <summary>z is the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 c = ViewportToCamera(position.x, position.y, position.z);
			return cameraToWorldMatrix.MultiplyPoint3x4(c);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position) { Rect p = pixelRect; return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z); }

		// The camera-space point on the view ray through viewport (x, y) at distance z in front.
		Vector3 ViewportToCamera(float x, float y, float z)
		{
			Matrix4x4 inv = projectionMatrix.inverse;
			float nx = x * 2f - 1f, ny = y * 2f - 1f;
			Vector3 a = inv.MultiplyPoint(new Vector3(nx, ny, -1f)), b = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
			float dz = b.z - a.z;
			float t = Mathf.Abs(dz) < 1e-12f ? 0f : (-z - a.z) / dz;
			return a + (b - a) * t;
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Matrix4x4 inv = projectionMatrix.inverse, toWorld = cameraToWorldMatrix;
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
			Vector3 a = toWorld.MultiplyPoint3x4(inv.MultiplyPoint(new Vector3(nx, ny, -1f)));
			Vector3 b = toWorld.MultiplyPoint3x4(inv.MultiplyPoint(new Vector3(nx, ny, 1f)));
			return new Ray(a, b - a);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
