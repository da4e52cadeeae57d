// Engine stand-in: the player loop. One Frame() runs Start, FixedUpdate, Update, coroutines, Invoke timers,
// LateUpdate, the IMGUI passes, end-of-frame coroutines and destroys, then advances time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>The fixed time step of one frame, before Time.timeScale.</summary>
		public const float FrameTime = 1f / 30f;

		internal class Invocation { public MonoBehaviour owner; public string method; public float due; }
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly List<string> pendingScenes = new List<string>();

		/// <summary>True once Application.Quit was called.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Registers what builds a scene when it is loaded by name (engine scenes are not written).</summary>
		public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

		/// <summary>Loads a scene at once, as the engine does for its first scene.</summary>
		public static void LoadFirstScene(string name) { SceneManager.RequestLoad(name); LoadPendingScene(); }

		internal static void RequestSceneLoad(string name) { pendingScenes.Add(name); Application.isLoadingLevel = true; }

		/// <summary>Loads requested in the same frame follow each other in order, as in the engine.</summary>
		static void LoadPendingScene()
		{
			if (pendingScenes.Count == 0) return;
			string name = pendingScenes[0];
			pendingScenes.RemoveAt(0);
			foreach (GameObject go in GameObject.Live().Where(g => g.transform.parent == null && !g.keepOnLoad))
				DestroyNow(go);
			SceneManager.SetActive(name);
			if (sceneBuilders.TryGetValue(name, out Action build)) build();
			else Debug.Log("Loaded scene " + name + " (no builder registered: an empty scene)");
			if (pendingScenes.Count > 0) { LoadPendingScene(); return; }
			Application.isLoadingLevel = false;
		}

		static List<Behaviour> LiveBehaviours()
		{
			var list = new List<Behaviour>();
			foreach (GameObject go in GameObject.Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Behaviour b && !b.destroyed && b.enabled && b.awoken) list.Add(b);
			return list;
		}

		static void Each(string message, List<Behaviour> list)
		{
			foreach (Behaviour b in list)
				if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) b.CallMessage(message);
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Frame()
		{
			GuiLoop.BeginFrame();
			for (int guard = 0; guard < 100; guard++)
			{
				var toStart = LiveBehaviours().Where(b => !b.started).ToList();
				if (toStart.Count == 0) break;
				foreach (Behaviour b in toStart) { b.started = true; if (!b.destroyed) b.CallMessage("Start"); }
			}
			var behaviours = LiveBehaviours().Where(b => b.started).ToList();
			Each("FixedUpdate", behaviours);
			Each("Update", behaviours);
			Physics.UpdateTriggers();
			RunCoroutines(false);
			RunInvokes();
			Each("LateUpdate", behaviours);
			GuiLoop.RunOnGUI(LiveBehaviours().OfType<MonoBehaviour>().Where(b => b.started && b.HasMessage("OnGUI")).ToList());
			RunCoroutines(true);
			RunDestroys();
			LoadPendingScene();
			GuiLoop.EndFrame();
			Time.Advance(FrameTime);
		}

		/// <summary>Runs frames until the given number is done or the game quits.</summary>
		public static void Frames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Frame(); }

		static bool Alive(Coroutine c) { return !c.done && c.owner && c.owner.gameObject.activeInHierarchy; }

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!Alive(c)) { c.done = true; continue; }
				if (c.Ready(endOfFrame)) c.Resume();
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToList())
			{
				if (!i.owner) { invokes.Remove(i); continue; }
				if (Time.time < i.due || !invokes.Contains(i)) continue;
				invokes.Remove(i);
				if (!i.owner.CallMessage(i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroys.Add((obj, Time.time + delay)); }

		static void RunDestroys()
		{
			foreach (var d in pendingDestroys.ToList())
				if (Time.time >= d.due) { pendingDestroys.Remove(d); if (d.obj) DestroyNow(d.obj); }
		}

		/// <summary>Wakes a component whose object is active: Awake once, then OnEnable if enabled.</summary>
		internal static void Activate(Component c)
		{
			if (!(c is Behaviour b) || c.destroyed) return;
			if (!b.awoken) { b.awoken = true; b.CallMessage("Awake"); }
			if (b.enabled && !b.destroyed) b.CallMessage("OnEnable");
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) DestroyComponent(c, go.activeInHierarchy);
				go.transform.SetParentRaw(null);
				go.destroyed = true;
				GameObject.Forget(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c) { DestroyComponent(c, c.gameObject.activeInHierarchy); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is Behaviour b && b.awoken)
			{
				if (active && b.enabled) b.CallMessage("OnDisable");
				b.CallMessage("OnDestroy");
			}
			c.destroyed = true;
			if (c is MonoBehaviour mb) { invokes.RemoveAll(i => i.owner == mb); foreach (Coroutine co in coroutines.Where(co => co.owner == mb)) co.done = true; }
		}

		/// <summary>Clears the scene, its builders, time, input and timers: a fresh engine for the next run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.Live().Where(g => g.transform.parent == null)) DestroyNow(go);
			coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); pendingScenes.Clear(); sceneBuilders.Clear();
			QuitRequested = false;
			Time.ResetClock();
			Application.ResetDataPath();
			PlayerPrefs.Reload();
			EngineInput.Clear();
		}
	}
}
