/// <summary>
/// Game event that, unless muted, clears PosGuiLayers.IsBusy before running the base GameEvent
/// Play.
/// </summary>
public class SequenceBGEvent : GameEvent {

	// Public member data
	public bool muteEvent = false;

	#region Event Functions
	public override void Play() {
		if (!this.muteEvent) {
			PosGuiLayers.IsBusy = false;
		}
		base.Play();
	}
	
	public override void Stop() {
		base.Stop();
	}
	#endregion	
}
