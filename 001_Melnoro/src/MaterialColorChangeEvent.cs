/*
 * Sequence event that recolors a target's material, either at once or by easing toward endColor
 * every frame until Stop. The target can be named by an EventArg entry in the global context.
 */
using UnityEngine;

public class MaterialColorChangeEvent : GameEvent
{
	public bool muteEvent = false;
	public GameObject target;
	public string targetName;
	public bool checkGlobalShift;
	public bool gradualShift = true;
	private float shiftTime = 30;
	public Color endColor;
	private bool shiftColors;
	private bool usingArg;
	public enum ArgsEnum
	{
		None,
		Arg1,
		Arg2,
		Arg3,
		Arg4
	};
	
	public ArgsEnum ArgsNames;
	private bool argument1;
	private bool argument2;
	private bool argument3;
	private bool argument4;
	
	public override void Reload ()
	{
		if(target && target.name != targetName)
		{
			targetName = target.name;
		}
	}
	
	public override void Play()
	{
		if(!muteEvent)
		{
			if(checkGlobalShift)
			{
				// With checkGlobalShift on, the global flag ColorChangeGradual replaces the
				// inspector's gradualShift choice on every play.
				gradualShift = PosScript.GlobalContext.Get<bool>("ColorChangeGradual");
			}
			
			#region
			switch(ArgsNames)
			{
			case ArgsEnum.None:
				usingArg = false;
			break;
			case ArgsEnum.Arg1:
				argument1 = true;
			break;
			case ArgsEnum.Arg2:
				argument2 = true;
			break;
			case ArgsEnum.Arg3:
				argument3 = true;
			break;
			case ArgsEnum.Arg4:
				argument4 = true;
			break;
			}
			
			
			if(argument1 || argument2 || argument3 || argument4)
			{
				usingArg = true;
			}
			
			// The checks run in order, so when several argument flags are set the highest-numbered
			// one supplies the name.
			if(usingArg)
			{
				if(argument1)
				{
					targetName = PosScript.GlobalContext.Get<string>("EventArg1");
				}
				if(argument2)
				{
					targetName = PosScript.GlobalContext.Get<string>("EventArg2");
				}
				if(argument3)
				{
					targetName = PosScript.GlobalContext.Get<string>("EventArg3");
				}
				if(argument4)
				{
					targetName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
			}
			#endregion
			
			// A named argument forces a fresh Find on every play, even when a target is already
			// assigned.
			if(!target || usingArg)
			{
				target = GameObject.Find(targetName);
			}
			
			if(!gradualShift)
			{
				target.GetComponent<Renderer>().material.color = endColor;
			}
			else
			{
				shiftColors = true;
			}
		}
        base.Play ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(shiftColors && target)
		{
			// Each frame closes 1/shiftTime of the remaining gap. With shiftTime 30, a channel
			// going from 0 to 1 reads about 0.033 after one frame and about 0.64 after 30 frames,
			// so the pace follows frame rate.
			target.GetComponent<Renderer>().material.color = Color.Lerp(target.GetComponent<Renderer>().material.color, endColor, 1 / shiftTime);
        }
	}
	
    public override void Stop ()
    {
    	if(!muteEvent)
		{
			// Stopping halts the easing and leaves the color wherever it reached; no original
			// color is stored to restore.
			shiftColors = false;
		}
		base.Stop ();
    }
}
