using UnityEngine;
using Prime31;

/// <summary>
/// Google Play Games counterpart of PosSteamworks: achievements and the sign-in, through Prime31's
/// PlayGameServices. Everything waits for a signed-in player; achievements stay flagged in
/// PlayerPrefs meanwhile and CheckAchievementsInRegistry sends them later.
/// </summary>
public class PosGooglePlay : MonoBehaviour
{
	private static string autoLogInKey = "GooglePlay_AutoLogIn";
	private static string prefix = "EP";

	/// <summary>
	/// A player who signed in once is signed in again silently at start.
	/// </summary>
	public void Init()
	{
		if (GetAutoLogIn() && !PlayGameServices.isSignedIn())
		{
			LogIn();
		}
	}

	public static bool GetAutoLogIn()
	{
		return PlayerPrefs.GetInt(autoLogInKey, 0) == 1;
	}

	public static void SetAutoLogIn(bool autoLogIn)
	{
		PlayerPrefs.SetInt(autoLogInKey, autoLogIn ? 1 : 0);
	}

	/// <summary>
	/// The main menu offers the Google log-in only on Android, to a player not signed in.
	/// </summary>
	public static bool ShowLoginButton()
	{
		return Application.platform == RuntimePlatform.Android && !PlayGameServices.isSignedIn();
	}

	/// <summary>
	/// Starts the sign-in; the main menu sets the auto log-in once it sees the player signed in.
	/// </summary>
	public static void LogIn()
	{
		PlayGameServices.authenticate();
	}

	public static void UnlockAchievement(string achievement)
	{
		if (PlayGameServices.isSignedIn())
		{
			PlayGameServices.unlockAchievement(achievement);
		}
	}

	/// <summary>
	/// Sends every achievement flagged in PlayerPrefs (the "EP" global string names), as
	/// PosSteamworks does.
	/// </summary>
	public static void CheckAchievementsInRegistry()
	{
		if (!PlayGameServices.isSignedIn())
		{
			return;
		}
		foreach (string key in PosScript.GlobalStrings)
		{
			if (key != null && key.StartsWith(prefix) && PlayerPrefs.GetInt(key, 0) == 1)
			{
				PlayGameServices.unlockAchievement(key, false);
			}
		}
	}

	/// <summary>
	/// Saves are copied to the player's Google cloud only when signed in; the local save is the
	/// one the game loads, and this build has no cloud copy.
	/// </summary>
	public static void UploadSaveFile(string saveName)
	{
		if (PlayGameServices.isSignedIn())
		{
			Debug.Log("Google Play: no cloud copy of save " + saveName + " in this build.");
		}
	}

	public static void DeleteSaveFile(string saveName)
	{
		if (PlayGameServices.isSignedIn())
		{
			Debug.Log("Google Play: no cloud copy of save " + saveName + " to delete in this build.");
		}
	}
}
