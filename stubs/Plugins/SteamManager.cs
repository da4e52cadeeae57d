// Stand-in for SteamManager, the Steamworks.NET sample component (global namespace) that starts
// the Steam API. There is no Steam client here: it never initialises (m_bInitialized stays false),
// and it never restarts or quits the app.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	/// <summary>
	/// True only once the Steam API is up; never, here.
	/// </summary>
	protected bool m_bInitialized = false;

	protected virtual void Awake()
	{
		Debug.Log("[Steamworks.NET] No Steam client: SteamAPI not initialized.");
	}
}
