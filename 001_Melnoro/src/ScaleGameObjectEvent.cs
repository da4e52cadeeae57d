using UnityEngine;
using System.Xml.Serialization;

//Sets an object's scale in the world to a new specific value provided. It can be instant or over a period of time specified through the Duration. It is very similar to PositionObject and to Visibility
public class ScaleGameObjectEvent : GameEvent {	
	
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
	
	public bool muteEvent   		= false;
	
	public GameObject gameObj;									//Game object reference for the object getting its scale set
	public string     gameObjectName;							//String name to help identify gameobject by string (in xml files)
	public argsEnum   objArgument;								//Resolved from a game variable
	
	public bool       isInstant = true;							//Is it applied right away or is there a time transition?
	
	public Vector3    finalScale;								//The new scale value that the game object should have after this event is completed
	
	private Vector3   startScale;								//The start scale of the object when the event commences
	
	private float     currentTime;								//Elapsed time to keep track of transitions for non instant sets
 	private float     totalTime;								//The total time of the transition for the scale set
	
	
	private bool      gameObjectFound;							//Is the game object RIGHT NOW found in the game world or not	
  
	public override void Reload() {
		if (gameObj && gameObj.name != gameObjectName)
			gameObjectName = gameObj.name;
	}	

	
	public override void Play()
	{
		if (!muteEvent) {
			// The stored name is used only when no argument is set. A set argument always
			// re-resolves the object from the global context.
			if (!gameObj && GameObject.Find(gameObjectName) != null && objArgument.ToString().Equals("None"))
  				gameObj = GameObject.Find(gameObjectName);
			
			if (!objArgument.ToString().Equals("None")) {
				gameObjectName = PosScript.GlobalContext.Get<string>(objArgument.ToString());
				gameObj = GameObject.Find(gameObjectName);
			}
			
			if (gameObj != null) //If the game object is found in the world
			{
				if (isInstant)
					gameObj.transform.localScale = finalScale;
				else 
				{
					currentTime    = 0;
					// TotalSeconds counts the whole duration, so 1 min 30 s gives 90.
					totalTime      = (float)duration.TotalSeconds;		
					startScale     = gameObj.transform.localScale;
					// Only timed scaling sets this flag, so instant scaling leaves UpdateState
					// idle.
					gameObjectFound = true; 
				}
			}
		}
		base.Play();
	}
	
	public override void UpdateState() {
		if (gameObjectFound) {
			currentTime += Time.deltaTime; //Increment the elapsed time by framerate. 
			
			// Lerp clamps the fraction to 0..1, so the scale holds at finalScale once totalTime
			// has passed. Halfway from (1,1,1) to (3,3,3) gives (2,2,2).
			Vector3 tempScale = Vector3.Lerp(startScale, finalScale, currentTime/totalTime);
			
			gameObj.transform.localScale = tempScale; 
		}
	}
	
	public override void Stop() 
	{
		// Stopping freezes the scale wherever the transition reached and does not snap it to
		// finalScale.
		gameObjectFound = false;
		base.Stop();
	}
}
