/*
 * Switches on a named extra camera while the event plays, along with the lights under "<camera
 * name>_LightGroup" when useLights is set. Play finds the camera by name if it is unassigned and
 * enables it. Stop disables the camera and lights only when disableAtEnd is set. StopEarly runs
 * Stop first and then sets skipping, so later Stop calls leave the camera as it is.
 */
using UnityEngine;

public class ExtraCameraEvent : GameEvent {
	public bool muteEvent;

	public Camera extraCamera;

	public string extraCameraName;

	public bool disableAtEnd;

	public bool useLights;

	public bool extraCameraEventPlaying;

	private bool skipping;

	private Transform camLightGroup;

	public override void Reload() {
		if (this.extraCamera && this.extraCamera.name != this.extraCameraName) {
			this.extraCameraName = this.extraCamera.name;
		}
	}

	public override void Play() {
		if (!this.muteEvent) {
			this.extraCameraEventPlaying = true;
			// Finds the camera by name only when no reference is assigned; the found object must
			// carry a Camera component.
			if (!this.extraCamera && GameObject.Find(this.extraCameraName) != null) {
				this.extraCamera = GameObject.Find(this.extraCameraName).GetComponent<Camera>();
			}
			if (this.extraCamera && !this.extraCamera.enabled) {
				this.extraCamera.enabled = true;
			}
			if (this.extraCamera && this.useLights) {
				// Example: a camera named "CamA" uses the lights under "CamA_LightGroup"; each
				// direct child is expected to carry a Light.
				this.camLightGroup = GameObject.Find(this.extraCameraName + "_LightGroup").transform;
				foreach (Transform item in this.camLightGroup) {
					item.GetComponent<Light>().enabled = true;
				}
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
			this.extraCameraEventPlaying = false;
			// extraCamera may be missing here. camLightGroup is assigned only in Play, and only when
			// the camera was found and useLights is set.
			if (this.disableAtEnd && this.extraCamera) {
				this.extraCamera.enabled = false;
				if (this.useLights && this.camLightGroup) {
					foreach (Transform item in this.camLightGroup) {
						item.GetComponent<Light>().enabled = false;
					}
				}
			}
		}
		base.Stop();
	}
}
