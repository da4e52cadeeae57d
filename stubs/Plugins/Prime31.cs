// Stand-in for the Prime31 plugins (namespace Prime31): MonoBehaviourGUI, the base of their demo
// GUI scripts, and PlayGameServices, the Google Play Games wrapper. There is no Google Play here:
// the player is never signed in, so achievements are neither unlocked nor shown.
using UnityEngine;

namespace Prime31
{
	/// <summary>
	/// Base of the Prime31 demo GUI scripts.
	/// </summary>
	public class MonoBehaviourGUI : MonoBehaviour
	{
	}

	/// <summary>
	/// Google Play Games services; never signed in.
	/// </summary>
	public static class PlayGameServices
	{
		/// <summary>
		/// Sign-in fails: there is no Google Play here.
		/// </summary>
		public static void authenticate()
		{
			Debug.Log("PlayGameServices: no Google Play here, not signed in.");
		}

		public static bool isSignedIn()
		{
			return false;
		}

		/// <summary>
		/// Not signed in, so nothing is unlocked.
		/// </summary>
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification = true)
		{
		}

		/// <summary>
		/// Not signed in, so there is no achievements screen to show.
		/// </summary>
		public static void showAchievements()
		{
		}
	}
}
