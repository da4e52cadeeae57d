using UnityEngine;

/// <summary>
/// Sets DepthOfField34 on this object's camera once at scene start, from useOnMobile.
/// </summary>
public class MelsaRixDepthOfFieldMobileAdjuster : MonoBehaviour {
		public bool useOnMobile = false;		
	// Use this for initialization
	public void Start ()
	{
		// Without this check, a missing DepthOfField34 would throw on the enabled assignment.
		if(GetComponent<DepthOfField34>() )
		{	
			GetComponent<DepthOfField34>().enabled = useOnMobile; //disable on Mobile platform
			GetComponent<DepthOfField34>().enabled = useOnMobile; //disable on Mobile platform
		}
	}
}
