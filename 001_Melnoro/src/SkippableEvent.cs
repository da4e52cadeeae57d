/*
 * Game event that, unless muted, registers an input listener through LogicManager.InterfaceManager
 * when it plays, letting the player skip it. Stop clears the skip state and destroys that
 * listener.
 */
using UnityEngine;
using Melnoro.LogicManager;

public class SkippableEvent : GameEvent {

	// Public member data
	public bool muteEvent = false;
    public bool instantSkip = false;

    // Private member data
    private GameObject eventListener;
    private bool skipping;

	#region Event Functions
	private void Start () {
		
	}

	public override void Play() {
        if (!this.muteEvent)
        {
			if (PosGuiLayers.SkippingGameEvent)
				PosGuiLayers.SkippingGameEvent = false;
			
			this.skipping = false;

			this.eventListener = LogicManager.InterfaceManager.AddEventListener(() =>
			{
				// The listener claims input only while the event plays, no global skip is pending
				// and no instant skip has started.
				if (this.isPlaying && (!PosGuiLayers.SkippingGameEvent) && !this.skipping)
				{
					if (this.instantSkip) {
                        this.skipping = true;
                        // An instant skip scrubs the parent Sequence near this event's end.
                        // Otherwise the parent is notified, and the global flag blocks further
                        // skips until Stop resets it.
                        transform.parent.GetComponent<Sequence>().ScrubNearEndOfEvent(this);
					}else{
                        transform.parent.GetComponent<Sequence>().NotifySkippingOccurred(this);
						PosGuiLayers.SkippingGameEvent = true;
					}

					return true;
				}
				return false;
			});
        }

        base.Play();
    }

    private void Update() {
		
	}

	public override void Stop() {
		
        if (!this.muteEvent)
        {
			if (PosGuiLayers.SkippingGameEvent)
				PosGuiLayers.SkippingGameEvent = false;

			this.skipping = false;
            if (this.eventListener != null)
                Destroy(this.eventListener);
        }

        base.Stop();
    }
	#endregion
}
