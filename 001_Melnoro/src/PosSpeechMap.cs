/*
 * Holds one global and one per-diagram AssetBundle of voice clips and looks up clips by line ID,
 * global bundle first. Both init methods store the bundle, log whether it was found and set the
 * attempted flag even when the bundle is null.
 */
using UnityEngine;



public class PosSpeechMap
{

    public static void InitSpeechMap(AssetBundle speechBundle)
    {
        posGlobalSpeechMap = speechBundle;
		if (speechBundle == null)
		{
			Debug.Log("No global speech bundle found.");
		}
        else
		{
            Debug.Log("Done loading global speech bundle.");
		}
		triedOnce = true;
    }

	/// <summary>
	/// Replaces the local bundle reference without unloading the old bundle; call
	/// UnloadLocalSpeechMap first to free it.
	/// </summary>
	public static void InitLocalSpeechMap(AssetBundle speechBundle, string diagramName)
	{
		posLocalSpeechMap = speechBundle;
		if (speechBundle == null)
		{
			Debug.Log("No speech bundle found for " + diagramName);
		}
		else
		{
			Debug.Log("Done loading speech bundle for " + diagramName);
		}
		currentDiagramName = diagramName;
		triedOnce = true;
	}

	public static void UnloadLocalSpeechMap()
	{
		// Unload(true) also destroys assets already loaded from the bundle, including clips handed
		// out by GetAudio.
		if (posLocalSpeechMap != null)
		{
			posLocalSpeechMap.Unload(true);
		}
	}

	public static bool TriedLoadingGlobal()
	{
		return triedOnce;
	}

    public static bool HasSpeechMap()
    {
        return posGlobalSpeechMap != null;
    }

	public static bool LoadedCurrentDiagram(string diagramName)
	{
		// Throws on a null diagramName; before any local load the stored name is empty, so only an
		// empty name matches.
		return diagramName.Equals(currentDiagramName);
	}

    public static AudioClip GetAudio(string lineID)
    {
        // With no global bundle the local bundle is not searched either, so local clips need the
        // global bundle loaded.
        if (posGlobalSpeechMap == null)
        {
            return null;
        }
		else if (posGlobalSpeechMap.Contains(lineID))
		{
			// A line ID present in both bundles resolves to the global clip.
			return PosUnityHelper.LoadAsset<AudioClip>(posGlobalSpeechMap, lineID);
		}
		else if (posLocalSpeechMap != null && posLocalSpeechMap.Contains(lineID))
		{
			return PosUnityHelper.LoadAsset<AudioClip>(posLocalSpeechMap, lineID);
		}
		else
		{
			return null;
		}

    }


    private static AssetBundle posGlobalSpeechMap;

	private static AssetBundle posLocalSpeechMap;

	private static string currentDiagramName = "";

	private static bool triedOnce = false;
    
}
