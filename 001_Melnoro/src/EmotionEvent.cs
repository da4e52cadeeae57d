/*
 * Blends a facial expression clip onto a character's legacy Animation component while the event
 * runs, then fades it out, and can add a matching mouth clip. Play finds the character by name and
 * picks the clip named after the emotion enum. It puts that clip on an animation layer from 20 to
 * 23 with ClampForever, so the clip holds its last frame, and starts a blend. UpdateState advances
 * a timer and, when weight curves are on, sets the clip weights from them each frame. Stop fades
 * the clips to zero over endCrossFadeTime. Play must run first, because it sets currentObj and the
 * clip names that the other methods use.
 */
using System;
using UnityEngine;

public class EmotionEvent : GameEvent {
	/// <summary>
	/// When set, Play and Stop change no animation but still call the base methods, and UpdateState
	/// does nothing.
	/// </summary>
	public bool muteEvent;

	public GameObject obj;

	/// <summary>
	/// Name used to find obj when obj is unassigned; Reload copies obj's name into it so the two
	/// stay in step.
	/// </summary>
	public string objName;

	[HideInInspector]
	public GameObject currentObj;

	/// <summary>
	/// Animation layer taken from clipLayer: Layer1 to Layer4 give 20 to 23.
	/// </summary>
	protected int clipSetLayer;

	public emotionLayer clipLayer;

	public emotionEnum emotion;

	protected AnimationClip emotionClip;

	protected string emotionClipString;

	/// <summary>
	/// Fixed target weight when useWeightCurve is off, and also the mouth weight unless
	/// customMouthWeigth is set.
	/// </summary>
	public float emotionWeight = 1f;

	/// <summary>
	/// When set, Play blends the emotion clip toward 0 and UpdateState then sets its weight from
	/// emotionWeightCurve each frame.
	/// </summary>
	public bool useWeightCurve;

	public AnimationCurve emotionWeightCurve;

	/// <summary>
	/// Fade length in seconds used by Play when blending the clips in; endCrossFadeTime is the
	/// matching length Stop uses.
	/// </summary>
	public float crossFadeTime = 0.2f;

	public float endCrossFadeTime = 0.2f;

	protected AnimationClip mouthClip;

	protected string mouthClipString;

	public bool useMouth;

	/// <summary>
	/// When set, the mouth uses mouthWeight or mouthWeightCurve; otherwise it follows emotionWeight
	/// and emotionWeightCurve.
	/// </summary>
	public bool customMouthWeigth;

	public bool useMouthWeightCurve;

	public float mouthWeight = 1f;

	public AnimationCurve mouthWeightCurve;

	/// <summary>
	/// Set true by Play when not muted; Stop clears it only when currentObj exists and is not named
	/// "Narrator".
	/// </summary>
	public bool emotionEventPlaying;

	/// <summary>
	/// Set by StopEarly and cleared by each fresh Play; while it is set, Stop leaves the clips
	/// alone.
	/// </summary>
	protected bool skipping;

	[HideInInspector]
	public float currentTime;

	[HideInInspector]
	public float normalizedTime;

	[HideInInspector]
	public float totalTime;

	public override void Reload() {
		if (this.obj && this.obj.name != this.objName) {
			this.objName = this.obj.name;
		}
	}

	public override void Play() {
		// A paused sequence resuming plays its events again: the curve goes on where it was.
		if (this.isPaused) {
			base.Play();
			return;
		}
		// Blend targets for the emotion and mouth clips; each stays 0 when a curve will drive that
		// weight.
		float weight = 0f;
		float weight2 = 0f;
		// A fresh play restarts the curve timer and clears skipping, so a StopEarly from an
		// earlier run no longer blocks Stop.
		this.currentTime = 0f;
		this.skipping = false;
		// The whole duration in seconds: 2 s 500 ms gives 2.5.
		this.totalTime = (float)this.duration.TotalSeconds;
		if (!this.useWeightCurve) {
			weight = this.emotionWeight;
		}
		if (this.useMouth) {
			if (this.customMouthWeigth) {
				if (!this.useMouthWeightCurve) {
					weight2 = this.mouthWeight;
				}
			}
			else {
				// Without a custom mouth weight the mouth targets emotionWeight even when
				// useWeightCurve is on, and UpdateState then sets it from emotionWeightCurve each
				// frame. Example: emotionWeight 0.8 gives weight2 = 0.8.
				weight2 = this.emotionWeight;
			}
		}
		if (!this.muteEvent) {
			this.emotionEventPlaying = true;
			// A currentObj with obj's name is dropped and set back to obj below; one with a
			// different name is kept and used instead.
			if (this.currentObj && this.obj) {
				if (this.currentObj.name.Equals(this.obj.name)) {
					this.currentObj = null;
				}
			}
			if (!this.currentObj) {
				// Lookup order is obj if assigned, then the name without "WithLocomotion", then
				// the exact name, then the name plus "WithLocomotion". Example: "Hero" tries
				// "Hero" and then "HeroWithLocomotion"; "HeroWithLocomotion" tries "Hero" first.
				if (!this.obj && this.objName != null && this.objName.EndsWith("WithLocomotion")) {
					this.obj = GameObject.Find(this.objName.Replace("WithLocomotion", string.Empty));
				}
				if (!this.obj) {
					this.obj = GameObject.Find(this.objName);
				}
				if (!this.obj) {
					this.obj = GameObject.Find(this.objName + "WithLocomotion");
				}
				this.currentObj = this.obj;
			}
			// If nothing was found the event logs an error and applies no clip, but base.Play
			// still runs.
			if (!this.currentObj) {
				Debug.LogError((object)("Couldn't find " + this.objName + " for EmotionEvent!"));
			}
			else if (this.currentObj.name != "Narrator") {
				// Each emotion maps to the clip "Facial_" plus its enum name. GetClip gives null
				// when the character lacks that clip, and the blend below is then skipped without
				// a message.
				switch (this.emotion) {
				case emotionEnum.Neutral:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Neutral");
					break;
				case emotionEnum.Happy:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Happy");
					break;
				case emotionEnum.Sad:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Sad");
					break;
				case emotionEnum.Angry:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Angry");
					break;
				case emotionEnum.Squint:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Squint");
					break;
				case emotionEnum.Excited:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Excited");
					break;
				case emotionEnum.Surprised:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Surprised");
					break;
				case emotionEnum.Worried:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Worried");
					break;
				case emotionEnum.Confused:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Confused");
					break;
				case emotionEnum.Sexy:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Sexy");
					break;
				case emotionEnum.SmirkLft:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_SmirkLft");
					break;
				case emotionEnum.SmirkRt:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_SmirkRt");
					break;
				case emotionEnum.Annoyed:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Annoyed");
					break;
				case emotionEnum.Coy:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Coy");
					break;
				case emotionEnum.Frightened:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Frightened");
					break;
				case emotionEnum.Mischievous:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Mischievous");
					break;
				case emotionEnum.Bored:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Bored");
					break;
				case emotionEnum.SurprisedRt:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_SurprisedRt");
					break;
				case emotionEnum.SurprisedLft:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_SurprisedLft");
					break;
				case emotionEnum.SneerRt:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_SneerRt");
					break;
				case emotionEnum.SneerLft:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_SneerLft");
					break;
				case emotionEnum.BlinkRt:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_BlinkRt");
					break;
				case emotionEnum.BlinkLft:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_BlinkLft");
					break;
				case emotionEnum.WideEyeRt:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_WideEyeRt");
					break;
				case emotionEnum.WideEyeLft:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_WideEyeLft");
					break;
				case emotionEnum.PhonemeA:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_PhonemeA");
					break;
				case emotionEnum.PhonemeE:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_PhonemeE");
					break;
				case emotionEnum.PhonemeC:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_PhonemeC");
					break;
				case emotionEnum.PhonemeRest:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_PhonemeRest");
					break;
				case emotionEnum.Arrogant:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Arrogant");
					break;
				case emotionEnum.Pain:
					this.emotionClip = this.currentObj.GetComponent<Animation>().GetClip("Facial_Pain");
					break;
				default:
					this.emotionClip = null;
					break;
				}
				// Values outside Layer1 to Layer4 leave clipSetLayer at its previous value.
				switch (this.clipLayer) {
				case emotionLayer.Layer1:
					this.clipSetLayer = 20;
					break;
				case emotionLayer.Layer2:
					this.clipSetLayer = 21;
					break;
				case emotionLayer.Layer3:
					this.clipSetLayer = 22;
					break;
				case emotionLayer.Layer4:
					this.clipSetLayer = 23;
					break;
				}
				if (this.emotionClip != null) {
					this.emotionClipString = this.emotionClip.name;
					this.currentObj.GetComponent<Animation>()[this.emotionClipString].layer = this.clipSetLayer;
					// ClampForever holds the clip's last frame, so the expression stays until Stop
					// fades it out.
					this.currentObj.GetComponent<Animation>()[this.emotionClipString].wrapMode = WrapMode.ClampForever;
					this.currentObj.GetComponent<Animation>()[this.emotionClipString].blendMode = AnimationBlendMode.Blend;
					// Animation.Blend fades the clip toward the target weight over crossFadeTime
					// seconds without stopping other clips.
					this.currentObj.GetComponent<Animation>().Blend(this.emotionClipString, weight, this.crossFadeTime);
					if (this.useMouth) {
						// The mouth clip is named after the emotion clip plus "_Mouth", e.g.
						// "Facial_Happy_Mouth", and gets the same layer and settings.
						this.mouthClipString = this.emotionClip.name + "_Mouth";
						this.currentObj.GetComponent<Animation>()[this.mouthClipString].layer = this.clipSetLayer;
						this.currentObj.GetComponent<Animation>()[this.mouthClipString].wrapMode = WrapMode.ClampForever;
						this.currentObj.GetComponent<Animation>()[this.mouthClipString].blendMode = AnimationBlendMode.Blend;
						this.currentObj.GetComponent<Animation>().Blend(this.mouthClipString, weight2, this.crossFadeTime);
					}
				}
			}
		}
		base.Play();
	}

	public override void UpdateState() {
		if (!this.muteEvent && this.currentObj) {
			// Example: totalTime 2.5 with 1.25 s elapsed gives normalizedTime 0.5, the point where
			// the curves are sampled.
			this.currentTime += Time.deltaTime;
			this.normalizedTime = this.currentTime / this.totalTime;
			// The GetClip check skips the weight update when the character has no clip under that
			// name.
			if (this.useWeightCurve && this.currentObj.GetComponent<Animation>().GetClip(this.emotionClipString) != null) {
				this.currentObj.GetComponent<Animation>()[this.emotionClipString].weight = this.emotionWeightCurve.Evaluate(this.normalizedTime);
			}
			if (this.useMouth) {
				// The mouth weight comes from mouthWeightCurve when customMouthWeigth is set,
				// otherwise from emotionWeightCurve; if neither curve is in use, the weight Play
				// set stays.
				if (this.customMouthWeigth) {
					if (this.useMouthWeightCurve && this.currentObj.GetComponent<Animation>().GetClip(this.mouthClipString) != null) {
						this.currentObj.GetComponent<Animation>()[this.mouthClipString].weight = this.mouthWeightCurve.Evaluate(this.normalizedTime);
					}
				}
				else if (this.useWeightCurve && this.currentObj.GetComponent<Animation>().GetClip(this.mouthClipString) != null) {
					this.currentObj.GetComponent<Animation>()[this.mouthClipString].weight = this.emotionWeightCurve.Evaluate(this.normalizedTime);
				}
			}
		}
	}

	/// <summary>
	/// Stop runs before skipping is set, so this call still blends the clips out. Any later Stop
	/// before the next Play leaves them alone.
	/// </summary>
	public void StopEarly() {
		this.Stop();
		this.skipping = true;
	}

	public override void Stop() {
		// Muted, skipped or unresolved events change no weights but still call base.Stop.
		if (!this.muteEvent && !this.skipping && this.currentObj) {
			if (this.currentObj.name != "Narrator") {
				this.emotionEventPlaying = false;
				if (this.emotionClip != null) {
					// Fades the emotion and mouth clips to weight 0 over endCrossFadeTime.
					this.currentObj.GetComponent<Animation>().Blend(this.emotionClipString, 0f, this.endCrossFadeTime);
					if (this.useMouth) {
						this.currentObj.GetComponent<Animation>().Blend(this.mouthClipString, 0f, this.endCrossFadeTime);
					}
				}
			}
		}
		base.Stop();
	}

	public EmotionEvent() {
	}

	/// <summary>
	/// Each value selects the clip "Facial_" plus its name; for example, SmirkLft selects
	/// "Facial_SmirkLft".
	/// </summary>
	public enum emotionEnum {
		Neutral,
		Happy,
		Sad,
		Angry,
		Squint,
		Excited,
		Surprised,
		Worried,
		Confused,
		Sexy,
		Annoyed,
		Coy,
		Frightened,
		Mischievous,
		Bored,
		SmirkLft,
		SmirkRt,
		SurprisedRt,
		SurprisedLft,
		SneerRt,
		SneerLft,
		BlinkRt,
		BlinkLft,
		WideEyeRt,
		WideEyeLft,
		PhonemeA,
		PhonemeE,
		PhonemeC,
		PhonemeRest,
		Arrogant,
		Pain
	}

	/// <summary>
	/// Chooses the animation layer: Layer1 to Layer4 map to 20 to 23.
	/// </summary>
	public enum emotionLayer {
		Layer1,
		Layer2,
		Layer3,
		Layer4
	}
}
