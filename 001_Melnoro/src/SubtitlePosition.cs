using UnityEngine;

/// <summary>
/// Ties the object used for range checks to the object the remote talk window follows.
/// </summary>
public class SubtitlePosition
{
	//this is the x-form where the calculations will be made to see if the target is within range.
	public GameObject subtitleSensor;
    //This is the x-form that will be used to determine the current position used to show the remote talk window	
	public GameObject subtitleTarget;
    //If the target exceeds this distance the remote talk window will not be shown (if it is being shown it will go away)	
	public float subtitleMaxRange = 1000;
	
    public SubtitlePosition(GameObject subtitleSensor, GameObject subtitleTarget, float subtitleMaxRange) 
    {
        this.subtitleSensor = subtitleSensor;
        this.subtitleTarget = subtitleTarget;
		this.subtitleMaxRange = subtitleMaxRange;
	}
}
