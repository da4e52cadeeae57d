// Engine stand-in: Component, Behaviour and the lookup of messages (Awake, Update, OnGUI...) by name.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue?.transform; } }
		public override string name { get { return gameObjectValue != null ? gameObjectValue.name : base.name; } set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; } }
		public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }
		public bool CompareTag(string t) { return gameObjectValue.CompareTag(t); }

		public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }

		/// <summary>Called on a clone after Instantiate copied its fields; stand-in components deep-copy their own state.</summary>
		internal virtual void OnCloned() { }

		static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> messages = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

		/// <summary>The instance method of that name, any accessibility, most-derived declaration first.</summary>
		internal static MethodInfo FindMessage(Type type, string name, int argCount)
		{
			return messages.GetOrAdd((type, name, argCount), key =>
			{
				for (Type t = key.Item1; t != null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == key.Item2 && m.GetParameters().Length == key.Item3 && !m.IsGenericMethodDefinition && !m.IsAbstract) return m;
				return null;
			});
		}

		internal bool HasMessage(string name) { return FindMessage(GetType(), name, 0) != null; }

		/// <summary>Calls a message by name. An exception is logged and the caller goes on. A message that
		/// returns IEnumerator runs as a coroutine, as the engine does for Start.</summary>
		internal bool CallMessage(string name, params object[] args)
		{
			MethodInfo m = FindMessage(GetType(), name, args.Length);
			if (m == null && args.Length == 1) m = FindMessage(GetType(), name, 0);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
				if (result is System.Collections.IEnumerator routine && this is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		internal bool awoken, started;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (destroyed || gameObjectValue == null || !gameObjectValue.activeInHierarchy || !awoken) return;
				CallMessage(value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy; } }
	}
}
