// Engine stand-in: GameObject, its components, activation, lookup by name, path and tag, cloning.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		/// <summary>A prefab loaded by Resources: an asset, outside the scene.</summary>
		internal bool isAsset;
		bool activeSelfValue = true;
		Transform transformValue;

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset, Type transformType = null)
		{
			this.name = name;
			isAsset = asset;
			transformValue = (Transform)Activator.CreateInstance(transformType ?? typeof(Transform), true);
			transformValue.gameObjectValue = this;
			components.Add(transformValue);
			if (!asset) all.Add(this);
		}

		internal static List<GameObject> Live() { all.RemoveAll(g => g.destroyed); return all.ToList(); }
		internal static void Forget(GameObject go) { all.Remove(go); }

		public Transform transform { get { return transformValue; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				if (isAsset) return false;
				for (Transform t = transformValue; t != null; t = t.parent)
					if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			var before = Hierarchy().Select(g => g.activeInHierarchy).ToList();
			var list = Hierarchy();
			activeSelfValue = value;
			for (int i = 0; i < list.Count; i++)
			{
				bool now = list[i].activeInHierarchy;
				if (now == before[i]) continue;
				foreach (Component c in list[i].components.ToList())
				{
					if (now) Engine.Activate(c);
					else if (c is Behaviour b && b.enabled) b.CallMessage("OnDisable");
				}
			}
		}

		internal List<GameObject> Hierarchy()
		{
			var list = new List<GameObject>();
			Collect(transformValue, list);
			return list;
		}
		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.children) Collect(c, list);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = this;
			components.Add(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null && !r.m_Type0.IsAbstract) AddComponent(r.m_Type0);
			if (activeInHierarchy) Engine.Activate(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>() { return Hierarchy().Where(g => g.activeInHierarchy || g.isAsset).SelectMany(g => g.GetComponents(typeof(T))).Cast<T>().ToArray(); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transformValue; t != null; t = t.parent)
			{
				// Inactive objects are searched as well here; Unity's GetComponentInParent by
				// default matches only components on active objects.
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToList())
				if (!c.destroyed && c is MonoBehaviour) received |= value == null ? c.CallMessage(methodName) : c.CallMessage(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Finds an active object by name, or by a path "A/B" from a root object.</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			var roots = Live().Where(g => g.activeInHierarchy);
			if (!name.Contains("/")) return roots.FirstOrDefault(g => g.name == name);
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string head = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject g in roots.Where(g => g.name == head && (g.transform.parent == null || !name.StartsWith("/"))))
			{
				Transform t = slash < 0 ? g.transform : g.transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// An unknown tag just yields no objects in this stub, whereas Unity throws an exception
		/// for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }

		// ---- cloning (Instantiate) ----
		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, false, source.transformValue.GetType());
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfValue = source.activeSelfValue;
			map[source] = copy;
			map[source.transformValue] = copy.transformValue;
			copy.transformValue.CopyPose(source.transformValue);
			foreach (Component c in source.components.Skip(1))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObjectValue = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transformValue.children.ToList())
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transformValue.SetParentRaw(copy.transformValue);
			}
			return copy;
		}

		internal static void FinishClone(GameObject clone, Dictionary<Object, Object> map)
		{
			foreach (var pair in map)
			{
				if (!(pair.Key is Component src) || pair.Key is Transform) continue;
				var dst = (Component)pair.Value;
				// Every instance field is copied, private and non-serialized ones included, with
				// object references remapped into the clone; Unity's Instantiate copies only
				// serialized fields, so other fields in a Unity clone start at their defaults.
				for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(dst, Remap(f.GetValue(src), map));
				dst.OnCloned();
			}
			if (clone.activeInHierarchy)
				foreach (GameObject g in clone.Hierarchy())
					foreach (Component c in g.components.ToList())
						if (g.activeInHierarchy) Engine.Activate(c);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : value;
			if (value is Array arr && !arr.GetType().GetElementType().IsValueType)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is System.Collections.IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
