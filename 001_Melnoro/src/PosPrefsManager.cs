/*
 * Stores player settings in PlayerPrefs under fixed keys, each with typed get and set methods that
 * supply a default when the key is absent. Booleans are saved as int 1 or 0 and read as true only
 * when the stored value is exactly 1. Some setters also apply the value at once: anti-aliasing and
 * vsync go to QualitySettings, the frame cap to Application.targetFrameRate, audio levels are
 * pushed to VolumeSetter objects in the scene, and a language change reloads PosTranslator.
 * LoadAtStartup reapplies the saved display settings at launch.
 */
using UnityEngine;

using Melnoro.Utilities;
using System;

public class PosPrefsManager
{
    /// <summary>
    /// Call once at launch: PlayerPrefs keeps values but not their effect, so anti-aliasing and
    /// vsync must be pushed into QualitySettings again and the translator reloaded for the saved
    /// language.
    /// </summary>
    public static void LoadAtStartup()
    {
        SetDisplayAA(GetDisplayAA());
        SetDisplayVSync(GetDisplayVSync());
        //Load the saved language.
        PosTranslator.Refresh();

    }

    public delegate void OnLanguageChange();


    /*
    Gameplay
    */

	private static string gameplayEasyModeKey = "Gameplay_EasyMode";

	/// <summary>
	/// Changing any key string orphans values already saved under the old one, and players fall
	/// back to the defaults.
	/// </summary>
	private static string gameplayNarratorKey = "Gameplay_NarratorVO";

	private static string gameplayHintsKey = "Gameplay_Hints";

	private static string gameplaySubtitlesKey = "Gameplay_Subtitles";

    private static string gameplayWordBubblesKey = "Gameplay_WordBubbles";

	private static string gameplayTutorialsKey = "Gameplay_Tutorials";

	private static string gameplayCommentaryKey = "DirectorsCut_Commentary";

	private static string gameplayFontSizeKey = "Gameplay_FontSize";

	private static string gameplayLanguageKey = "Gameplay_Language";



	/// <summary>
	/// Easy mode defaults to off; narrator, hints, subtitles, word bubbles and tutorials below
	/// default to on, and commentary to off.
	/// </summary>
	public static bool GetGameplayEasyMode()
	{
		return PlayerPrefs.GetInt(gameplayEasyModeKey, 0) == 1;
	}

	public static void SetGameplayEasyMode(bool enabled)
	{
		PlayerPrefs.SetInt(gameplayEasyModeKey, enabled ? 1 : 0);
	}

	public static bool GetGameplayNarrator()
	{
		return PlayerPrefs.GetInt(gameplayNarratorKey, 1) == 1;
	}

	public static void SetGameplayNarrator(bool enabled)
	{
		PlayerPrefs.SetInt(gameplayNarratorKey, enabled ? 1 : 0);
	}

	public static bool GetGameplayHints()
	{
		return PlayerPrefs.GetInt(gameplayHintsKey, 1) == 1;
	}

	public static void SetGameplayHints(bool enabled)
	{
		PlayerPrefs.SetInt(gameplayHintsKey, enabled ? 1 : 0);
	}

	public static bool GetGameplaySubtitles()
	{
		return PlayerPrefs.GetInt(gameplaySubtitlesKey, 1) == 1;
	}

	public static void SetGameplaySubtitles(bool enabled)
	{
		PlayerPrefs.SetInt(gameplaySubtitlesKey, enabled ? 1 : 0);
	}

    public static bool GetGameplayWordBubbles()
    {
        return PlayerPrefs.GetInt(gameplayWordBubblesKey, 1) == 1;
    }

    public static void SetGameplayWordBubbles(bool enabled)
    {
        PlayerPrefs.SetInt(gameplayWordBubblesKey, enabled ? 1 : 0);
    }

	public static bool GetGameplayTutorials()
	{
		return PlayerPrefs.GetInt(gameplayTutorialsKey, 1) == 1;
	}

	public static void SetGameplayTutorials(bool enabled)
	{
		PlayerPrefs.SetInt(gameplayTutorialsKey, enabled ? 1 : 0);
	}

	public static bool GetGameplayCommentary()
	{
		return PlayerPrefs.GetInt(gameplayCommentaryKey, 0) == 1;
	}

	public static void SetGameplayCommentary(bool enabled)
	{
		PlayerPrefs.SetInt(gameplayCommentaryKey, enabled ? 1 : 0);
	}

	/// <summary>
	/// Defaults to 1; any float is stored as given, with no range check.
	/// </summary>
	public static float GetFontSize()
	{
		return PlayerPrefs.GetFloat(gameplayFontSizeKey, 1f);
	}

	public static void SetFontSize(float number)
	{
		PlayerPrefs.SetFloat(gameplayFontSizeKey, number);
	}

	/// <summary>
	/// Returns "eng" when nothing has been saved.
	/// </summary>
	public static string GetGameplayLanguage()
	{
		return PlayerPrefs.GetString(gameplayLanguageKey, "eng");
	}

	public static void SetGameplayLanguage(string language)
	{
		// An unchanged language returns early so the dictionaries are not reloaded for nothing.
		if (GetGameplayLanguage().Equals(language))
		{
			return;
		}
		PlayerPrefs.SetString(gameplayLanguageKey, language);
		// Must follow the write: Refresh reads the language back from PlayerPrefs, resets it to
		// "eng" if the translator has no such language, and reloads the dictionaries.
		PosTranslator.Refresh();
	}



	/*
	Audio
	*/

	private static string audioMasterKey = "Audio_Master";

	private static string audioMusicKey = "Audio_Music";

	private static string audioSFXKey = "Audio_SFX";

	private static string audioVoicesKey = "Audio_Voices";

	/// <summary>
	/// Audio levels default to 1 and are not clamped, so whatever is stored multiplies straight
	/// into the full volumes below.
	/// </summary>
	public static float GetAudioMaster()
	{
		return PlayerPrefs.GetFloat(audioMasterKey, 1f);
	}

	/// <summary>
	/// Each audio setter saves before calling UpdateAudioVolumes, so VolumeSetters read the new
	/// value when they recompute.
	/// </summary>
	public static void SetAudioMaster(float level)
	{
		PlayerPrefs.SetFloat(audioMasterKey, level);
		UpdateAudioVolumes();
	}

	public static float GetAudioMusic()
	{
		return PlayerPrefs.GetFloat(audioMusicKey, 1f);
	}

	public static void SetAudioMusic(float level)
	{
		PlayerPrefs.SetFloat(audioMusicKey, level);
		UpdateAudioVolumes();
    }

    public static float GetAudioSFX()
    {
        return PlayerPrefs.GetFloat(audioSFXKey, 1f);
    }

    public static void SetAudioSFX(float level)
    {
		PlayerPrefs.SetFloat(audioSFXKey, level);
		UpdateAudioVolumes();
    }

	public static float GetAudioVoices()
	{
		return PlayerPrefs.GetFloat(audioVoicesKey, 1f);
	}

	public static void SetAudioVoices(float level)
	{
		PlayerPrefs.SetFloat(audioVoicesKey, level);
		UpdateAudioVolumes();
	}



	/*
	Display
	*/

	private static string displayAAKey = "Display_AA";

	private static string displayShadowsKey = "Display_Shadows";

    private static string displayHovertextKey = "Display_Hovertext";

    private static string displayFPSKey = "Display_FPS";

	private static string unlockFramerateKey = "Display_UnlockFramerate";

	/// <summary>
	/// Defaults to 0; the value reaches QualitySettings.antiAliasing unchanged, which Unity expects
	/// as 0, 2, 4 or 8.
	/// </summary>
	public static int GetDisplayAA()
	{
		return PlayerPrefs.GetInt(displayAAKey, 0);
	}

	public static void SetDisplayAA(int number)
	{
		PlayerPrefs.SetInt(displayAAKey, number);
		QualitySettings.antiAliasing = number;
	}

	/// <summary>
	/// These three read one shadow code: 0 none, 1 plane, 2 drop; any other stored number makes all
	/// three false.
	/// </summary>
	public static bool GetDisplayNoShadows()
	{
		return GetDisplayShadows() == 0;
	}

	public static bool GetDisplayPlaneShadows()
	{
		return GetDisplayShadows() == 1;
	}

	public static bool GetDisplayDropShadows()
	{
		return GetDisplayShadows() == 2;
	}

	/// <summary>
	/// Defaults to 2, so the drop-shadow check is true on a fresh install.
	/// </summary>
	public static int GetDisplayShadows()
	{
		return PlayerPrefs.GetInt(displayShadowsKey, 2);
	}

	/// <summary>
	/// Only stored; nothing here applies it, so readers poll the getters.
	/// </summary>
	public static void SetDisplayShadows(int number)
	{
		PlayerPrefs.SetInt(displayShadowsKey, number);
	}
	

	/// <summary>
	/// Nothing is stored for vsync, so LoadAtStartup turns it on at every launch.
	/// </summary>
	public static bool GetDisplayVSync()
	{
		return true;
	}

	public static void SetDisplayVSync(bool enabled)
	{
		QualitySettings.vSyncCount = enabled ? 1 : 0;
	}

	public static bool GetUnlockFramerate()
	{
		return PlayerPrefs.GetInt(unlockFramerateKey, 0) == 1;
	}

	/// <summary>
	/// The flag is saved but the rate is not, and LoadAtStartup does not reapply it; true targets
	/// unlockedFramerate, false sets -1, the platform default.
	/// </summary>
	public static void SetUnlockFramerate(bool val, int unlockedFramerate)
	{
        PlayerPrefs.SetInt(unlockFramerateKey, val ? 1 : 0);

		if (val)
		{
			Application.targetFrameRate = unlockedFramerate;
		}
		else
		{
			Application.targetFrameRate = -1;
		}
	}
    
    public static bool GetDisplayHovertext()
    {
        return PlayerPrefs.GetInt(displayHovertextKey, 1) == 1;
    }

    public static void SetDisplayHovertext(bool enabled)
    {
        PlayerPrefs.SetInt(displayHovertextKey, enabled ? 1 : 0);
    }

    public static bool GetDisplayFPS()
    {
        return PlayerPrefs.GetInt(displayFPSKey, 0) == 1;
    }

    public static void SetDisplayFPS(bool enabled)
    {
        PlayerPrefs.SetInt(displayFPSKey, enabled ? 1 : 0);
    }
    /// <summary>
    /// The argument only acts as the default, so it counts only while the key has never been saved;
    /// e.g. a first call with false stores 0, and a later call with true reads 0 and writes 0 back.
    /// </summary>
    public static void InitDisplayHovertextIfEmpty(bool enabled) {
        SetDisplayHovertext(PlayerPrefs.GetInt(displayHovertextKey, enabled ? 1 : 0) == 1);
	}


	/*
	Other
	*/
	
    public static float GetFullMusicVolume()
    {
        // Master times music times two PosGuiLayers multipliers; e.g. master 0.5 and music 0.8
        // with both multipliers at 1 give 0.4.
        return GetAudioMaster() * GetAudioMusic() * PosGuiLayers.MusicMultiplier * PosGuiLayers.MusicMultiplier2;
    }
    public static float GetFullSFXVolume()
    {
        return GetAudioMaster() * GetAudioSFX() * PosGuiLayers.SFXMultiplier * PosGuiLayers.SFXMultiplier2;
    }
	/// <summary>
	/// Voices use only the master and voice levels, with no PosGuiLayers multiplier.
	/// </summary>
	public static float GetFullVoicesVolume()
	{
		return GetAudioMaster() * GetAudioVoices();
	}

	/// <summary>
	/// Scans the scene on every call; only active VolumeSetter objects are found, so inactive ones
	/// keep their old volume until a later update.
	/// </summary>
	public static void UpdateAudioVolumes()
	{
		UnityEngine.Object[] volumeSetters = GameObject.FindObjectsOfType(typeof(VolumeSetter));
		foreach (UnityEngine.Object volumeSetter in volumeSetters)
		{
			VolumeSetter volSetter = volumeSetter as VolumeSetter;
			if (volSetter != null)
			{
				volSetter.UpdateAudioVolume();
			}
		}
	}

    private static string authorKey = "Author";

    public static string GetAuthor()
    {
        // Returns "Not Set" when no author was saved.
        return PlayerPrefs.GetString(authorKey, "Not Set");
    }

    public static void SetAuthor(string author)
    {
        PlayerPrefs.SetString(authorKey, author);
    }


	private static string vrModeKey = "VRMode";

	/// <summary>
	/// A plain int defaulting to 0; callers decide what each mode means.
	/// </summary>
	public static int GetVRMode()
	{
		return PlayerPrefs.GetInt(vrModeKey, 0);
	}

	public static void SetVRMode(int mode)
	{
		PlayerPrefs.SetInt(vrModeKey, mode);
	}


	private static string reflectionsKey = "RealtimeReflections";

	/// <summary>
	/// Realtime reflections default to on; walk speed below defaults to 1.
	/// </summary>
	public static bool GetRealtimeReflections()
	{
		return PlayerPrefs.GetInt(reflectionsKey, 1) == 1;
	}

	public static void SetRealtimeReflections(bool val)
	{
		PlayerPrefs.SetInt(reflectionsKey, val ? 1 : 0);
	}


	private static string walkSpeedKey = "WalkSpeed";

	public static int GetWalkSpeed()
	{
		return PlayerPrefs.GetInt(walkSpeedKey, 1);
	}

	public static void SetWalkSpeed(int val)
	{
		PlayerPrefs.SetInt(walkSpeedKey, val);
	}
}
