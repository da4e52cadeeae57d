using UnityEngine;

/// <summary>
/// Wakes the first scene: applies the saved preferences, then releases the scene's PosScript,
/// which waits for WakeUp and BundleWakeUp before it runs its diagram. Later scenes are woken by
/// the interface manager's LoadDataMaps.
/// </summary>
public class PosStartup : MonoBehaviour
{
	void Start()
	{
		PosPrefsManager.LoadAtStartup();
		PosScript.WakeUp();
		PosScript.BundleWakeUp();
	}
}
