/*
 * At start, enables or disables any MotionBlur on this object to match useOnMobile.
 */
using UnityEngine;

public class MotionBlurMobileAdjuster : MonoBehaviour {

	public bool useOnMobile;


	public void Start()
	{
		if(GetComponent<MotionBlur>() != null)
		{
			GetComponent<MotionBlur>().enabled = useOnMobile;
		}
	}
}
