using UnityEngine;

public class IntroCreditsToFBI : MonoBehaviour {

	/// <summary>
	/// Set on click so the timed call does not load the station a second time.
	/// </summary>
	private bool skippingCredits;

	// Use this for initialization
	void Start () {
		// After 49 seconds, unless a click already skipped ahead.
		Invoke("LeaveIntro",49f);	
	}
	
	// Update is called once per frame
	void Update () {
		if(PosGuiLayers.IsLeftMouseHeldDown(false) && !skippingCredits)
		{
			skippingCredits = true;	
			Application.LoadLevel("FBIStation_MainStation");
		}	
	}

	void LeaveIntro()
	{
		if(!skippingCredits)
		Application.LoadLevel("FBIStation_MainStation");
	}
}
