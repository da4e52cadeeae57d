/*
 * Animates a PanCamera's field of view from a start value to an end value over the event's
 * duration, shaped by FOVWeightCurve, and can also drive x and y offset curves. Play takes manual
 * control of the PanCamera and remembers whether it already had it. Play then resolves each end
 * value in this order: a global-context argument, the camera's current FOV, its original FOV, or
 * the literal field. UpdateState interpolates every frame. Stop hands control back only if it was
 * not already manual before Play.
 */
using System;
using System.Globalization;
using UnityEngine;

public class FOVChangeEvent : GameEvent {
	public bool muteEvent;

	public GameObject obj;

	public string objName;

	public float startFOV;

	public bool startUseCurrent;

	public bool startUseDefault;

	/// <summary>
	/// Anything other than None reads the start FOV from the global context under this name and
	/// overrides the two flags and startFOV.
	/// </summary>
	public argsEnum startFOVArgument;

	public string enumTest;

	public float endFOV;

	public bool endUseCurrent;

	public bool endUseDefault;

	public argsEnum endFOVArgument;

	/// <summary>
	/// Samples 0 to 1 map start to end; values outside that range overshoot past either end.
	/// </summary>
	public AnimationCurve FOVWeightCurve;

	public bool useOffset;

	/// <summary>
	/// Default offset ranges; the x and y curves scale them each frame.
	/// </summary>
	public float xOffsetRange = 0.0015f;

	public AnimationCurve xOffsetWeightCurve;

	public float yOffsetRange = 0.00885f;

	public AnimationCurve yOffsetWeightCurve;

	/// <summary>
	/// Manual-control state before Play forced it on, so Stop restores only what this event
	/// changed.
	/// </summary>
	private bool tempManualControl;

	private float tempStartFOV;

	private float tempEndFOV;

	private float tempFOV;

	private float tempXOffset;

	private float tempYOffset;

	private float currentTime;

	private float normalizedTime;

	private float totalTime;

	public override void Reload() {
		if (this.obj && this.obj.name != this.objName) {
			this.objName = this.obj.name;
		}
	}

	public override void Play() {
		// A paused sequence resuming plays its events again: the zoom goes on where it stopped.
		if (this.isPaused) {
			base.Play();
			return;
		}
		this.enumTest = this.startFOVArgument.ToString();
		this.currentTime = 0f;
		this.totalTime = (float)this.duration.TotalSeconds;
		if (!this.muteEvent) {
			if (!this.obj) {
				this.obj = GameObject.Find(this.objName);
			}
			this.tempManualControl = this.obj.GetComponent<PanCamera>().getManualControl();
			this.obj.GetComponent<PanCamera>().setManualControl(true);
			// The value is stored as a string under the enum's name, e.g. "EventArg3". It is
			// parsed with the invariant culture so "42.5" reads as 42.5 in any locale, and
			// float.Parse throws FormatException on non-numeric text.
			if (!this.startFOVArgument.ToString().Equals("None")) {
				this.tempStartFOV = float.Parse(PosScript.GlobalContext.Get<string>(this.startFOVArgument.ToString()), CultureInfo.InvariantCulture);
			}
			else if (this.startUseCurrent) {
				this.tempStartFOV = this.obj.GetComponent<PanCamera>().fov;
			}
			else if (this.startUseDefault) {
				this.tempStartFOV = this.obj.GetComponent<PanCamera>().getOriginalFOV();
			}
			else {
				this.tempStartFOV = this.startFOV;
			}
			if (!this.endFOVArgument.ToString().Equals("None")) {
				this.tempEndFOV = float.Parse(PosScript.GlobalContext.Get<string>(this.endFOVArgument.ToString()), CultureInfo.InvariantCulture);
			}
			else if (this.endUseCurrent) {
				this.tempEndFOV = this.obj.GetComponent<PanCamera>().fov;
			}
			else if (this.endUseDefault) {
				this.tempEndFOV = this.obj.GetComponent<PanCamera>().getOriginalFOV();
			}
			else {
				this.tempEndFOV = this.endFOV;
			}
		}
		base.Play();
	}

	public override void UpdateState() {
		if (!this.muteEvent && this.obj) {
			this.currentTime += Time.deltaTime;
			this.normalizedTime = this.currentTime / this.totalTime;
			// Example: start 60, end 40 and a curve value of 0.25 at normalizedTime 0.5 give 60 +
			// (40 − 60) × 0.25 = 55.
			this.tempFOV = this.tempStartFOV + (this.tempEndFOV - this.tempStartFOV) * this.FOVWeightCurve.Evaluate(this.normalizedTime);
			this.obj.GetComponent<PanCamera>().setFOV(this.tempFOV);
			if (this.useOffset) {
				// Example: a curve value of 1 with the default ranges gives offsets 0.0015 and
				// 0.00885.
				this.tempXOffset = this.xOffsetRange * this.xOffsetWeightCurve.Evaluate(this.normalizedTime);
				this.tempYOffset = this.yOffsetRange * this.yOffsetWeightCurve.Evaluate(this.normalizedTime);
				this.obj.GetComponent<PanCamera>().setOffset(this.tempXOffset, this.tempYOffset);
			}
		}
	}

	public override void Stop() {
		// If the camera was already under manual control before Play, it is left that way.
		if (!this.muteEvent && !this.tempManualControl) {
			this.obj.GetComponent<PanCamera>().setManualControl(false);
		}
		base.Stop();
	}

	/// <summary>
	/// None means the start or end value comes from the flags or the literal field; each other name
	/// is a key read from PosScript.GlobalContext.
	/// </summary>
	public enum argsEnum {
		None,
		EventArg1,
		EventArg2,
		EventArg3,
		EventArg4,
		EventArg5,
		EventArg6,
		EventArg7,
		EventArg8,
		EventArg9,
		EventArg10,
		EventArg11,
		EventArg12,
		EventArg13,
		EventArg14,
		EventArg15
	}
}
