/*
 * Stops an object's walking when the event plays, and finds that object by its stored name if the
 * reference was lost. Objects with a PathFromCurveController halt their curve walk and then their
 * player or NPC navigation controller; other objects go through PosNaviHelper.
 */
using UnityEngine;

public class WalkStopEvent: GameEvent
{
    public GameObject obj;
	public string objName;
	public bool muteEvent;
	
	public WalkStopEvent () {}
	
	public override void Reload()
	{
		// Keeps objName in step with the live object's name, so Play can find it again through
		// GameObject.Find.
		if(obj && obj.name!=null && obj.name != objName)
			objName = obj.name;
	}
	
	public override void Play()
	{	
		if(!muteEvent)
		{
			if ( !obj )
			{
				obj = GameObject.Find (objName);
			}
			if(obj && obj.GetComponent<PathFromCurveController>()!=null)
			{
				obj.GetComponent<PathFromCurveController> ().WalkStop (false);
				
				if(obj.GetComponent<PathFromCurveController>())
				{					
					obj.GetComponent<PathFromCurveController>().isWalking = false;
					obj.GetComponent<PathFromCurveController>().walkInterupted = true;
				}

			   	// The Player tag picks the click navigation controller; other objects fall back to
			   	// the NPC controller. StopAllCoroutines ends every coroutine started on that
			   	// controller before the walk is stopped.
			   	if(obj.tag=="Player")
			   	{
			   		if(obj.GetComponent<ClickCharacterNavMeshController>()!=null)
			   		{
			   			obj.GetComponent<ClickCharacterNavMeshController>().StopAllCoroutines();
			   			PosNaviHelper.StopWalking(obj.GetComponent<ClickCharacterNavMeshController>());
						if(obj.GetComponent<PathFromCurveController>())
							obj.GetComponent<PathFromCurveController> ().WalkStop (false);
			   		}
			   	} 
				else if(obj.GetComponent<NPCNavMeshController>()!=null)
			   	{
			   		obj.GetComponent<NPCNavMeshController>().StopAllCoroutines();
			   		obj.GetComponent<NPCNavMeshController>().StopWalking();
			   		if(obj.GetComponent<PathFromCurveController>())
						obj.GetComponent<PathFromCurveController> ().WalkStop (false);
			   	}
			}
			else if(obj)
			{
				PosNaviHelper.StopWalking(obj);
			}
		}
		// base.Play runs whether or not muteEvent is set.
		base.Play();
	
	}
	
	public override void Stop ()
	{
		base.Stop();
	}
}
