/*
 * Each time the event plays unmuted, plays animNames[i] on the Animation of the scene object named
 * objectNames[i], pairing the two arrays by index.
 */
using UnityEngine;

public class MultiAnimEvent : GameEvent {

	public bool muteEvent = false;
	public string[] objectNames;
	public string[] animNames;
	private int i;

    public override void Reload()
    {
     
    }
	
	public void Start () {
		
	}
	
	public override void Play () 
	{
		if (!muteEvent)
		{
			if (objectNames.Length > 0) {
				i = 0;
				while (i < objectNames.Length) {
					GameObject.Find (objectNames[i]).GetComponent<Animation> ().Play (animNames[i]);
					i++;
				}
			}
		}
		base.Play();
	}
	
	public override void Stop () 
	{
		
		
		base.Stop();
	}
}
