// Part of the engine stand-in: colliders, rays against their world-space bounds, layers and triggers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider m_Collider;
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		/// <summary>No layer has a name here: -1 for every name, as the engine gives for an undefined one.</summary>
		public static int NameToLayer(string layerName) { return -1; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return gameObject != null ? gameObject.GetComponentInParent<Rigidbody>() : null; } }

		/// <summary>The local box the shape fills (center, size), turned into world space by the transform.</summary>
		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }

		/// <summary>World-space axis-aligned bounds of the shape.</summary>
		public Bounds bounds { get { return WorldBox(transform, LocalBox()); } }

		/// <summary>The world axis-aligned box around a local box moved by a transform.</summary>
		internal static Bounds WorldBox(Transform t, Bounds local)
		{
			Vector3 lo = local.min, hi = local.max;
			Bounds b = new Bounds(t.TransformPoint(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBox() { return new Bounds(center, size); }
	}

	/// <summary>There is no physics simulation.</summary>
	public class Rigidbody : Component
	{
	}

	public static class Physics
	{
		/// <summary>The nearest of the active, enabled colliders (triggers too) on the mask whose world bounds the ray
		/// meets; among equally near ones the first found.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var hit = new RaycastHit();
				if (HitBounds(c, ray, maxDistance, ref hit) && (!found || hit.distance < hitInfo.distance)) { hitInfo = hit; found = true; }
			}
			return found;
		}

		internal static bool HitBounds(Collider c, Ray ray, float maxDistance, ref RaycastHit hit)
		{
			Bounds b = c.bounds; Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-12f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Mathf.Max(tmin, t1);
				tmax = Mathf.Min(tmax, t2);
			}
			if (tmax < 0f || tmin > tmax) return false;
			float dist = Mathf.Max(tmin, 0f);
			if (dist > maxDistance) return false;
			hit.m_Collider = c; hit.distance = dist; hit.point = ray.GetPoint(dist);
			return true;
		}

		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>Sends OnTriggerEnter/Stay/Exit(Collider) for trigger colliders whose bounds overlap another
		/// collider, when one of the two has a Rigidbody (the engine's rule). The player loop may call it once a frame.</summary>
		internal static void UpdateTriggers()
		{
			Collider[] all = Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Collider t in all.Where(c => c.isTrigger))
				foreach (Collider o in all)
					if (o != t && o.gameObject != t.gameObject && (t.attachedRigidbody != null || o.attachedRigidbody != null) && t.bounds.Intersects(o.bounds)
						&& !now.Contains((o, t)))
						now.Add((t, o));
			foreach (var p in now)
			{
				string msg = touching.Contains(p) || touching.Contains((p.Item2, p.Item1)) ? "OnTriggerStay" : "OnTriggerEnter";
				p.Item1.gameObject.SendMessage(msg, p.Item2, SendMessageOptions.DontRequireReceiver);
				if (p.Item2) p.Item2.gameObject.SendMessage(msg, p.Item1, SendMessageOptions.DontRequireReceiver);
			}
			foreach (var p in touching)
				if (!now.Contains(p) && !now.Contains((p.Item2, p.Item1)) && p.Item1 && p.Item2)
				{
					p.Item1.gameObject.SendMessage("OnTriggerExit", p.Item2, SendMessageOptions.DontRequireReceiver);
					p.Item2.gameObject.SendMessage("OnTriggerExit", p.Item1, SendMessageOptions.DontRequireReceiver);
				}
			touching.Clear();
			touching.UnionWith(now);
		}
	}
}
