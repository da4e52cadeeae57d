/*
 * Blends one of four "Facial_EyesLook…Start" clips onto layer 70 of the target's Animation with
 * ClampForever, so the eyes hold the end pose. Stop fades the clip out over lookStopSpeed seconds.
 * There is no skipping flag, so each Stop fades the last chosen clip.
 */
using UnityEngine;

public class EyesLookEvent : GameEvent {
	public bool muteEvent;

	public GameObject obj;

	public string objName;

	public bool lookLeft;

	public bool lookRight;

	public bool lookUp;

	public bool lookDown;

	private string clipName;

	public float lookWeight = 1f;

	/// <summary>
	/// lookStartSpeed and lookStopSpeed are fade lengths in seconds passed to Blend, not rates.
	/// </summary>
	public float lookStartSpeed = 0.005f;

	public float lookStopSpeed = 0.005f;

	public override void Reload() {
		if (this.obj && this.obj.name != this.objName) {
			this.objName = this.obj.name;
		}
	}

	public override void Play() {
		if (!this.muteEvent) {
			if (!this.obj) {
				this.obj = GameObject.Find(this.objName);
			}
			// When several flags are set, the last one checked wins: lookDown over lookUp over
			// lookRight over lookLeft. With none set, clipName keeps its previous value.
			if (this.lookLeft) {
				this.clipName = "Facial_EyesLookLeftStart";
			}
			if (this.lookRight) {
				this.clipName = "Facial_EyesLookRightStart";
			}
			if (this.lookUp) {
				this.clipName = "Facial_EyesLookUpStart";
			}
			if (this.lookDown) {
				this.clipName = "Facial_EyesLookDownStart";
			}
			if (this.obj.GetComponent<Animation>().GetClip(this.clipName) != null) {
				// Layer 70 is above the layers EmotionEvent (20 to 23) and EyesEvent (40 to 43)
				// use.
				this.obj.GetComponent<Animation>()[this.clipName].layer = 70;
				this.obj.GetComponent<Animation>()[this.clipName].wrapMode = WrapMode.ClampForever;
				this.obj.GetComponent<Animation>()[this.clipName].blendMode = AnimationBlendMode.Blend;
				this.obj.GetComponent<Animation>().Blend(this.clipName, this.lookWeight, this.lookStartSpeed);
			}
			else {
				Debug.LogWarning((object)(this.obj.name + " does not have a" + this.clipName + " clip loaded"));
			}
		}
		base.Play();
	}

	public override void UpdateState() {
	}

	public override void Stop() {
		if (!this.muteEvent && this.obj) {
			this.obj.GetComponent<Animation>().Blend(this.clipName, 0f, this.lookStopSpeed);
		}
		base.Stop();
	}
}
