using UnityEngine;

/// <summary>
/// Starts another sequence from this one's timeline, the mirror of StopOtherSequenceEvent. The
/// other sequence runs on its own clock; this event does not wait for it.
/// </summary>
public class PlayOtherSequenceEvent : GameEvent {

	// Public member data
	public bool muteEvent = false;
	public GameObject sequenceToPlay;
	public string sequenceName;

	//Reload
	public override void Reload ()
	{
		// Keeps sequenceName in step with the referenced object, so Play can still find the target
		// by name when the reference is unset.
		if(sequenceToPlay && sequenceToPlay.name != null && sequenceToPlay.name != sequenceName)
		{
			sequenceName = sequenceToPlay.name;
		}
	}

	#region Event Functions
	public override void Play() {
		if (!this.muteEvent) {
			if(!sequenceToPlay)
			{
				// Falls back to a scene lookup by name.
				sequenceToPlay = GameObject.Find(sequenceName);
			}
			if(sequenceToPlay)
			{
				// The named object must carry a Sequence component.
				sequenceToPlay.GetComponent<Sequence>().Play();
			}
		}
		base.Play();
	}
	
	public override void Stop() {
		base.Stop();
	}
	#endregion	
}
