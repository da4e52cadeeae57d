// Engine stand-in: MonoBehaviour with coroutines and Invoke timers, run by the player loop (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal float waitUntil;
		internal bool atEndOfFrame, done;
		internal int stepFrame;
		internal Coroutine waitFor;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		/// <summary>Runs the routine up to its next yield and records what it waits for.</summary>
		internal void Step()
		{
			stepFrame = Time.frameCount;
			while (stack.Count > 0)
			{
				bool more;
				try { more = stack.Peek().MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				object y = stack.Peek().Current;
				switch (y)
				{
					case WaitForSeconds w: waitUntil = Time.time + w.seconds; return;
					case WaitForEndOfFrame _: atEndOfFrame = true; return;
					case Coroutine c: waitFor = c; return;
					case IEnumerator e: stack.Push(e); continue;
					// Any other yielded value, null included, waits one frame here; Unity gives
					// some yielded types their own waits, such as WaitForFixedUpdate,
					// AsyncOperation and CustomYieldInstruction.
					default: return;
				}
			}
			done = true;
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done || atEndOfFrame != endOfFrame || (!endOfFrame && stepFrame >= Time.frameCount)) return false;
			if (waitFor != null && !waitFor.done) return false;
			return Time.time >= waitUntil;
		}
		internal void Resume() { atEndOfFrame = false; waitFor = null; waitUntil = 0; Step(); }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = FindMessage(GetType(), methodName, value == null ? 0 : 1) ?? FindMessage(GetType(), methodName, 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			Coroutine c = StartCoroutine(routine);
			c.methodName = methodName;
			return c;
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName)) c.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this)) c.done = true; }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time }); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
	}
}
