/*
 * Plays an eye-movement clip on a character's legacy Animation. On first use it copies the clip
 * into the character from the "Animations/Generic@FacialEyes" resource. Play resolves obj by name
 * and maps the eyes enum to "Facial_Eyes" plus its name through instantiateClip. It then puts the
 * clip on layer 40 to 43, sets speed and wrap mode, and blends it in. When the clip is not
 * looping, Play also sets the event duration to the clip length. With no UpdateState override the
 * clip runs by itself until Stop fades it out over endCrossfadeTime.
 */
using System;
using UnityEngine;

public class EyesEvent : GameEvent {
	public bool muteEvent;

	public GameObject obj;

	public string objName;

	/// <summary>
	/// When set, the clip loops and the event duration is left as configured; otherwise the clip
	/// plays once and duration becomes the clip length.
	/// </summary>
	public bool loopEyes;

	private int clipSetLayer;

	/// <summary>
	/// Loaded resource cached by instantiateClip for the life of this event object.
	/// </summary>
	private GameObject facialPrefab;

	private string clipName2;

	public eyesEnum eyes;

	public eyesLayer eyesClipLayer;

	private AnimationClip eyesClip;

	private string eyesClipString;

	/// <summary>
	/// Target weight passed to Blend in Play.
	/// </summary>
	public float clipWeight = 1f;

	/// <summary>
	/// Fade lengths in seconds: crossfadeTime for blending in, endCrossfadeTime for fading out in
	/// Stop.
	/// </summary>
	public float crossfadeTime = 0.005f;

	public float endCrossfadeTime = 0.3f;

	/// <summary>
	/// Playback speed of the clip's animation state; it does not change the duration Play derives
	/// from the clip length.
	/// </summary>
	public float speed = 1f;

	public bool eyesEventPlaying;

	private bool skipping;

	public override void Reload() {
		if (this.obj && this.obj.name != this.objName) {
			this.objName = this.obj.name;
		}
	}

	/// <summary>
	/// The resource is loaded once per event. The clip is added to obj once, so repeated plays
	/// reuse it instead of adding duplicates.
	/// </summary>
	public void instantiateClip(string clipName) {
		if (this.facialPrefab == null) {
			this.facialPrefab = (Resources.Load("Animations/Generic@FacialEyes") as GameObject);
			this.facialPrefab.name = "Generic@FacialEyes";
		}
		// Example: clipName "LookUp" looks for "Facial_EyesLookUp" on obj and, if it is absent,
		// adds it from the prefab's Animation under that same name.
		if (this.obj && this.obj.GetComponent<Animation>().GetClip("Facial_Eyes" + clipName) == null) {
			this.obj.GetComponent<Animation>().AddClip(this.facialPrefab.GetComponent<Animation>().GetClip("Facial_Eyes" + clipName), "Facial_Eyes" + clipName);
		}
		// eyesClip is null when obj was not found, which makes Play log a warning instead of
		// blending.
		this.eyesClip = this.obj ? this.obj.GetComponent<Animation>().GetClip("Facial_Eyes" + clipName) : null;
	}

	public override void Play() {
		if (!this.muteEvent) {
			this.eyesEventPlaying = true;
			// Only the exact objName is tried here, with no "WithLocomotion" variants.
			if (!this.obj) {
				this.obj = GameObject.Find(this.objName);
			}
			// Every case passes the enum value's own name, so instantiateClip always looks for
			// "Facial_Eyes" plus that name.
			switch (this.eyes) {
			case eyesEnum.LookUp:
				this.instantiateClip("LookUp");
				break;
			case eyesEnum.LookUpStart:
				this.instantiateClip("LookUpStart");
				break;
			case eyesEnum.LookUpIdle:
				this.instantiateClip("LookUpIdle");
				break;
			case eyesEnum.LookUpStop:
				this.instantiateClip("LookUpStop");
				break;
			case eyesEnum.LookDown:
				this.instantiateClip("LookDown");
				break;
			case eyesEnum.LookDownStart:
				this.instantiateClip("LookDownStart");
				break;
			case eyesEnum.LookDownIdle:
				this.instantiateClip("LookDownIdle");
				break;
			case eyesEnum.LookDownStop:
				this.instantiateClip("LookDownStop");
				break;
			case eyesEnum.LookRight:
				this.instantiateClip("LookRight");
				break;
			case eyesEnum.LookRightStart:
				this.instantiateClip("LookRightStart");
				break;
			case eyesEnum.LookRightIdle:
				this.instantiateClip("LookRightIdle");
				break;
			case eyesEnum.LookRightStop:
				this.instantiateClip("LookRightStop");
				break;
			case eyesEnum.LookLeft:
				this.instantiateClip("LookLeft");
				break;
			case eyesEnum.LookLeftStart:
				this.instantiateClip("LookLeftStart");
				break;
			case eyesEnum.LookLeftIdle:
				this.instantiateClip("LookLeftIdle");
				break;
			case eyesEnum.LookLeftStop:
				this.instantiateClip("LookLeftStop");
				break;
			case eyesEnum.LookRightUp:
				this.instantiateClip("LookRightUp");
				break;
			case eyesEnum.LookRightUpStart:
				this.instantiateClip("LookRightUpStart");
				break;
			case eyesEnum.LookRightUpIdle:
				this.instantiateClip("LookRightUpIdle");
				break;
			case eyesEnum.LookRightUpStop:
				this.instantiateClip("LookRightUpStop");
				break;
			case eyesEnum.LookLeftUp:
				this.instantiateClip("LookLeftUp");
				break;
			case eyesEnum.LookLeftUpStart:
				this.instantiateClip("LookLeftUpStart");
				break;
			case eyesEnum.LookLeftUpIdle:
				this.instantiateClip("LookLeftUpIdle");
				break;
			case eyesEnum.LookLeftUpStop:
				this.instantiateClip("LookLeftUpStop");
				break;
			case eyesEnum.LookDownRight:
				this.instantiateClip("LookDownRight");
				break;
			case eyesEnum.LookDownRightStart:
				this.instantiateClip("LookDownRightStart");
				break;
			case eyesEnum.LookDownRightIdle:
				this.instantiateClip("LookDownRightIdle");
				break;
			case eyesEnum.LookDownRightStop:
				this.instantiateClip("LookDownRightStop");
				break;
			case eyesEnum.LookDownLeft:
				this.instantiateClip("LookDownLeft");
				break;
			case eyesEnum.LookDownLeftStart:
				this.instantiateClip("LookDownLeftStart");
				break;
			case eyesEnum.LookDownLeftIdle:
				this.instantiateClip("LookDownLeftIdle");
				break;
			case eyesEnum.LookDownLeftStop:
				this.instantiateClip("LookDownLeftStop");
				break;
			case eyesEnum.RollDownRight:
				this.instantiateClip("RollDownRight");
				break;
			case eyesEnum.RollDownLeft:
				this.instantiateClip("RollDownLeft");
				break;
			case eyesEnum.RollUpRight:
				this.instantiateClip("RollUpRight");
				break;
			case eyesEnum.RollUpLeft:
				this.instantiateClip("RollUpLeft");
				break;
			case eyesEnum.Darting:
				this.instantiateClip("Darting");
				break;
			case eyesEnum.Nervous:
				this.instantiateClip("Nervous");
				break;
			}
			// Layers 40 to 43 sit above the 20 to 23 used by EmotionEvent; in the legacy Animation
			// system higher layers take weight first.
			switch (this.eyesClipLayer) {
			case eyesLayer.Layer1:
				this.clipSetLayer = 40;
				break;
			case eyesLayer.Layer2:
				this.clipSetLayer = 41;
				break;
			case eyesLayer.Layer3:
				this.clipSetLayer = 42;
				break;
			case eyesLayer.Layer4:
				this.clipSetLayer = 43;
				break;
			}
			if (this.eyesClip != null) {
				this.eyesClipString = this.eyesClip.name;
				this.obj.GetComponent<Animation>()[this.eyesClipString].layer = this.clipSetLayer;
				this.obj.GetComponent<Animation>()[this.eyesClipString].blendMode = AnimationBlendMode.Blend;
				this.obj.GetComponent<Animation>()[this.eyesClipString].speed = this.speed;
				if (!this.loopEyes) {
					// Round-trips the length through its string form. Example: a 1.5 s clip gives
					// a 1.5 s duration, even though at speed 2 the clip finishes in 0.75 s.
					this.duration = TimeSpan.Parse(TimeSpan.FromSeconds(this.eyesClip.length).ToString());
				}
				if (this.loopEyes) {
					// Loop repeats the clip until Stop fades it out; Once plays it a single time.
					this.obj.GetComponent<Animation>()[this.eyesClipString].wrapMode = WrapMode.Loop;
				}
				else {
					this.obj.GetComponent<Animation>()[this.eyesClipString].wrapMode = WrapMode.Once;
				}
				this.obj.GetComponent<Animation>().Blend(this.eyesClipString, this.clipWeight, this.crossfadeTime);
			}
			else {
				// Reached when instantiateClip left eyesClip null; nothing is blended, but
				// base.Play still runs.
				Debug.LogWarning((object)("Something went wrong with EyesEvent " + this.gameObject.name + "in sequence " + base.transform.parent.name));
			}
		}
		base.Play();
	}

	public void StopEarly() {
		this.Stop();
		this.skipping = true;
	}

	public override void Stop() {
		if (!this.muteEvent && !this.skipping) {
			this.eyesEventPlaying = false;
			if (this.eyesClip != null) {
				// Fades the clip to weight 0 over endCrossfadeTime; muted or skipped events leave
				// it playing.
				this.obj.GetComponent<Animation>().Blend(this.eyesClipString, 0f, this.endCrossfadeTime);
			}
		}
		base.Stop();
	}

	/// <summary>
	/// Each value selects the clip "Facial_Eyes" plus its name, e.g. Darting selects
	/// "Facial_EyesDarting".
	/// </summary>
	public enum eyesEnum {
		LookUp,
		LookUpStart,
		LookUpIdle,
		LookUpStop,
		LookDown,
		LookDownStart,
		LookDownIdle,
		LookDownStop,
		LookRight,
		LookRightStart,
		LookRightIdle,
		LookRightStop,
		LookLeft,
		LookLeftStart,
		LookLeftIdle,
		LookLeftStop,
		LookRightUp,
		LookRightUpStart,
		LookRightUpIdle,
		LookRightUpStop,
		LookLeftUp,
		LookLeftUpStart,
		LookLeftUpIdle,
		LookLeftUpStop,
		LookDownRight,
		LookDownRightStart,
		LookDownRightIdle,
		LookDownRightStop,
		LookDownLeft,
		LookDownLeftStart,
		LookDownLeftIdle,
		LookDownLeftStop,
		RollDownRight,
		RollDownLeft,
		RollUpRight,
		RollUpLeft,
		Darting,
		Nervous
	}

	/// <summary>
	/// Maps to animation layers 40 to 43 in Play.
	/// </summary>
	public enum eyesLayer {
		Layer1,
		Layer2,
		Layer3,
		Layer4
	}
}
