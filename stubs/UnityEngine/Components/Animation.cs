// Part of the engine stand-in: legacy Animation with per-state weight, fades, speed, time and wrap modes.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	/// <summary>A handle that compares equal to null (and is false) once what it tracks is gone.</summary>
	public class TrackedReference
	{
		internal virtual bool IsValid { get { return true; } }
		static bool IsNull(TrackedReference r) { return ReferenceEquals(r, null) || !r.IsValid; }
		public static implicit operator bool(TrackedReference r) { return !IsNull(r); }
		public static bool operator ==(TrackedReference a, TrackedReference b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(TrackedReference a, TrackedReference b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class AnimationClip : Object
	{
		float lengthValue;
		/// <summary>Length in seconds; the stand-in's clips carry it as data (the prefab field "length").</summary>
		public float length { get { return lengthValue; } internal set { lengthValue = value; } }
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
		public void SampleAnimation(GameObject go, float time) { }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation owner;
		internal float targetWeight, fadeRate;
		internal bool stopWhenFaded;
		float timeValue, weightValue;
		bool enabledValue;

		internal override bool IsValid { get { return owner != null && owner.Has(this); } }

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time { get { return timeValue; } set { timeValue = value; } }
		/// <summary>Setting the weight ends a fade in progress.</summary>
		public float weight { get { return weightValue; } set { weightValue = value; targetWeight = value; fadeRate = 0f; } }
		public bool enabled { get { return enabledValue; } set { enabledValue = value; if (!value) stopWhenFaded = false; } }

		internal void FadeTo(float target, float fadeLength, bool stop)
		{
			targetWeight = target; stopWhenFaded = stop;
			fadeRate = fadeLength > 0f ? Mathf.Abs(target - weightValue) / fadeLength : float.PositiveInfinity;
			if (float.IsPositiveInfinity(fadeRate) || fadeRate == 0f) Finish();
		}
		internal void Halt() { enabledValue = false; weightValue = 0f; targetWeight = 0f; fadeRate = 0f; stopWhenFaded = false; timeValue = 0f; }
		void Finish() { weightValue = targetWeight; fadeRate = 0f; if (stopWhenFaded && weightValue <= 0f) Halt(); }

		/// <summary>One step: the weight moves toward its target, time advances and wraps or ends by wrap mode.</summary>
		internal void Step(float dt)
		{
			if (!enabledValue) return;
			if (fadeRate > 0f)
			{
				weightValue = Mathf.MoveTowards(weightValue, targetWeight, fadeRate * dt);
				if (weightValue == targetWeight) Finish();
				if (!enabledValue) return;
			}
			timeValue += dt * speed;
			float len = length;
			switch (wrapMode)
			{
				case WrapMode.Loop: timeValue = len > 0f ? Mathf.Repeat(timeValue, len) : 0f; break;
				case WrapMode.PingPong: timeValue = len > 0f ? Mathf.Repeat(timeValue, len * 2f) : 0f; break;
				case WrapMode.ClampForever: timeValue = Mathf.Clamp(timeValue, 0f, len); break;
				default: if (timeValue >= len || timeValue < 0f) Halt(); break;
			}
		}

		internal AnimationState Copy(Animation newOwner)
		{
			var s = (AnimationState)MemberwiseClone();
			s.owner = newOwner;
			return s;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		/// <summary>The clips the component starts with; the prefab field "animations".</summary>
		[SerializeField] AnimationClip[] animations = new AnimationClip[0];
		List<AnimationState> states;

		/// <summary>Read by the game; nothing sets it, so it adds no state.</summary>
		public AnimationClip clip { get; set; }

		List<AnimationState> States
		{
			get
			{
				if (states != null) return states;
				states = new List<AnimationState>();
				foreach (AnimationClip c in animations ?? new AnimationClip[0]) if (c != null) AddClip(c, c.name);
				return states;
			}
		}
		internal bool Has(AnimationState s) { return states != null && states.Exists(x => ReferenceEquals(x, s)); }

		public AnimationState this[string name] { get { return name == null ? null : States.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }
		public bool isPlaying { get { return States.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) { Debug.LogError("Animation.AddClip: clip is null"); return; }
			States.RemoveAll(s => s.name == newName);
			States.Add(new AnimationState { owner = this, name = newName, clip = clip, wrapMode = clip.wrapMode });
		}
		public void RemoveClip(AnimationClip clip) { States.RemoveAll(s => s.clip == clip); }
		public void RemoveClip(string clipName) { States.RemoveAll(s => s.name == clipName); }

		/// <summary>Starts the state at full weight and stops the others of its layer; it does not rewind a playing state.</summary>
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in States) if (o != s && o.layer == s.layer) o.Halt();
			s.enabled = true; s.weight = 1f; s.stopWhenFaded = false;
			return true;
		}

		/// <summary>Fades the state in to weight 1 and the others of its layer out, stopping them when faded.</summary>
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return; }
			foreach (AnimationState o in States)
				if (o != s && o.enabled && o.layer == s.layer) o.FadeTo(0f, fadeLength, true);
			s.enabled = true;
			s.FadeTo(1f, fadeLength, false);
		}

		/// <summary>Fades the state's weight toward the target; other states are left alone.</summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return; }
			s.enabled = true;
			s.FadeTo(targetWeight, fadeLength, false);
		}

		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Halt(); }
		/// <summary>Applies the current pose; there is no skeleton to pose.</summary>
		public void Sample() { }

		void Update()
		{
			float dt = Time.deltaTime;
			foreach (AnimationState s in States.ToList()) s.Step(dt);
		}

		internal override void OnCloned() { if (states != null) states = states.Select(s => s.Copy(this)).ToList(); }
	}
}
