/*
 * Shows one translated subtitle line while its sequence plays and lets the player skip it. Play
 * displays the caption, may pause the parent Sequence, and registers an input listener that
 * resumes the sequence and skips. Stop hides the caption, removes the line's registered position
 * and destroys the listener. When leaveVisibleBackground is set, Stop leaves the caption showing
 * and no listener is registered; leaveVisibleSkippable holds the sequence paused.
 */
using UnityEngine;
using Melnoro.LogicManager;

public class SubtitleEvent : GameEvent {

	// Public member data
	public bool muteEvent = false;
	public string lineID;
	public string speakerName = "";
	public string interactionName = "";
	public TextAnchor position = TextAnchor.LowerCenter;
	public Color subtitleBackground = Color.white;
	public bool leaveVisibleSkippable = false;
	public bool leaveVisibleBackground = false;
    public bool instantSkip = false;
	public float leftPadding = 0.0f;
    public bool linkToSubtitleOption = false;

    private bool subtitleVisible = false;
	private GameObject eventListener;
	private bool skipping;

    #region Event Functions
    private void Start () {
	
	}

	public override void Play() {
        if (!this.muteEvent) {
            // This amounts to not linkToSubtitleOption or GetGameplaySubtitles(). With the option
            // linked and turned off, nothing is shown and subtitleVisible is not set, so the
            // listener below ignores input.
            if (!linkToSubtitleOption || (linkToSubtitleOption && PosPrefsManager.GetGameplaySubtitles())) {
                if (PosGuiLayers.SkippingGameEvent)
                    PosGuiLayers.SkippingGameEvent = false;

                subtitleVisible = true;
				// The text is trimmed, so a line of only whitespace counts as empty and shows no
				// caption.
				string tempString = PosTranslator.GetValue(lineID, lineID + " Is Missing").Trim();
				if(tempString != null && tempString.Length > 0)
				{
					GameObject interactionObject = null;
					if (interactionName != string.Empty) {
						interactionObject = GameObject.Find(interactionName);
					}
					if (interactionObject && interactionObject.GetComponent<InteractionProperties>() != null) {
						LogicManager.InterfaceManager.AddLineIDPos(lineID, interactionObject.GetComponent<InteractionProperties>());
					}
					// With a speaker the caption reads, for example, Guide: Hello.
					if (speakerName != string.Empty) {
						LogicManager.InterfaceManager.Caption.Display(lineID, speakerName + ": " + tempString, subtitleBackground, false, position, leftPadding, leaveVisibleBackground);
					} else {
						LogicManager.InterfaceManager.Caption.Display(lineID, tempString, subtitleBackground, false, position, leftPadding, leaveVisibleBackground);
					}
				}
                if (leaveVisibleSkippable) { // Pause the sequence anyway
                    // If leaveVisibleBackground is false, the listener below resumes the sequence
                    // with Play; otherwise no listener is registered in this method.
                    transform.parent.GetComponent<Sequence>().Pause();
                }
            }
            if (!leaveVisibleBackground) {
                this.skipping = false;
                eventListener = LogicManager.InterfaceManager.AddEventListener(() =>
                {
                    if (subtitleVisible && !PosGuiLayers.SkippingGameEvent && !this.skipping) {
                        // This resumes a sequence paused by leaveVisibleSkippable. It then either
                        // scrubs near this event's end or notifies the parent and sets the global
                        // skip flag.
                        transform.parent.GetComponent<Sequence>().Play();
                        if (instantSkip) {
                            this.skipping = true;
                            transform.parent.GetComponent<Sequence>().ScrubNearEndOfEvent(this);
                        } else {
                            transform.parent.GetComponent<Sequence>().NotifySkippingOccurred(this);
                            PosGuiLayers.SkippingGameEvent = true;
						}

						return true;
                    }
                    return false;
                });
            }
        }
        base.Play();
    }

    private void Update() {
		
	}

	public override void Stop() {
		if (!this.muteEvent) {
			if (PosGuiLayers.SkippingGameEvent)
				PosGuiLayers.SkippingGameEvent = false;

			this.skipping = false;
            // Captions flagged to stay on the background are not hidden here.
            if (!leaveVisibleBackground) {
                LogicManager.InterfaceManager.Caption.Hide(lineID);
            }
            subtitleVisible = false;
            LogicManager.InterfaceManager.RemoveLineIDPos(lineID);
            if (eventListener != null)
                Destroy(eventListener);
        }
        base.Stop();
	}
	#endregion	
}
