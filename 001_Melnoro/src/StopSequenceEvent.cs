/// <summary>
/// Game event that, unless muted, stops the Sequence on its parent transform before base Play.
/// </summary>
public class StopSequenceEvent : GameEvent {

	// Public member data
	public bool muteEvent = false;

	#region Event Functions
	public override void Play() {
		if (!this.muteEvent) {
			transform.parent.GetComponent<Sequence>().Stop();
		}
		base.Play();
	}
	
	public override void Stop() {
		base.Stop();
	}
	#endregion	
}
