/*
 * Game event that, unless muted, stops another object's Sequence. Reload copies the referenced
 * object's name into sequenceName, so Play can find the object by name when the reference is
 * missing; if neither resolves, nothing is stopped.
 */
using UnityEngine;

public class StopOtherSequenceEvent : GameEvent {

	// Public member data
	public bool muteEvent = false;
	public GameObject sequenceToStop;
	public string sequenceName;

	//Reload
	public override void Reload ()
	{
		if(sequenceToStop && sequenceToStop.name != null && sequenceToStop.name != sequenceName)
		{
			sequenceName = sequenceToStop.name;
		}
	}

	#region Event Functions
	public override void Play() {
		if (!this.muteEvent) {
			if(!sequenceToStop)
			{
				sequenceToStop = GameObject.Find(sequenceName);
			}
			if(sequenceToStop)
			{
				sequenceToStop.GetComponent<Sequence>().Stop();
			}
		}
		base.Play();
	}
	
	public override void Stop() {
		base.Stop();
	}
	#endregion	
}
