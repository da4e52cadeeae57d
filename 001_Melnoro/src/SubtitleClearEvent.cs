/*
 * Game event that, unless muted, hides the caption through LogicManager.InterfaceManager when
 * played; Stop only runs the base Stop.
 */
using UnityEngine;
using Melnoro.LogicManager;

public class SubtitleClearEvent : GameEvent {

	// Public member data
	public bool muteEvent = false;

	#region Event Functions
	private void Start () {
	
	}

	public override void Play() {
	    if (!this.muteEvent) {
			LogicManager.InterfaceManager.Caption.Hide();
        }

        base.Play();
    }

    private void Update() {
		
	}

	public override void Stop () {
		
		base.Stop();
	}
	#endregion
}
