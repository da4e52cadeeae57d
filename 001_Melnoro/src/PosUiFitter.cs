/*
 * Exposes GUI fitting data through static members: the GUI rect, scale factors and
 * resolution-change checks are forwarded to LogicManager.InterfaceManager.Fitter, while the target
 * resolution, current resolution and fit flag are stored here.
 */
using Melnoro.LogicManager;
using UnityEngine;

public class PosUiFitter
{
	public static Vector2 targetResolution { get; private set; }
	public static Vector2 currentResolution { get; private set; }
	public static bool fitGUIOnScene { get; private set; }
	/// <summary>
	/// Defaults are a 1920x1080 target, a current resolution of 0,0 and no fitting onto the scene.
	/// </summary>
	static PosUiFitter() { 
		targetResolution = new Vector2(1920, 1080);
		currentResolution = new Vector2(0, 0);
		fitGUIOnScene = false;	
	}

	public static void SetTargetResolution(Vector2 targetResolution, bool fitGUIOnScene)
	{
		PosUiFitter.targetResolution = targetResolution;
		PosUiFitter.fitGUIOnScene = fitGUIOnScene;
		// Setting a new target zeroes the current resolution, as ResetResolution does.
		PosUiFitter.currentResolution = new Vector2(0, 0);
	}

    public static void SetCurrentResolution(Vector2 currentResolution)
    {
        PosUiFitter.currentResolution = currentResolution;
    }

	public static bool IsResolutionChanged() { 
        return (LogicManager.InterfaceManager.Fitter.IsResolutionChanged());
	}

	public static Rect GetGUIRect()
	{
        return LogicManager.InterfaceManager.Fitter.GetGUIRect();
	}

	public static float GetXScaleFactor()
	{
        return LogicManager.InterfaceManager.Fitter.GetXScaleFactor();
	}

	public static float GetYScaleFactor()
	{
        return LogicManager.InterfaceManager.Fitter.GetYScaleFactor();
	}

	public static float GetScaleFactor()
	{
        return LogicManager.InterfaceManager.Fitter.GetScaleFactor();
	}
    
    public static void ResetResolution()
    {
        PosUiFitter.currentResolution = new Vector2(0, 0);
    }
}
