using UnityEngine;

/// <summary>
/// Per-environment replacements for dynamically loaded materials, textures and objects, looked up
/// before Resources. The environment asset bundles are not part of this build and nothing loads
/// one, so there is no map: every caller falls back to Resources or to its inspector asset.
/// </summary>
public static class PosEnvironmentMap
{
	public static bool HasEnvironmentMap()
	{
		return false;
	}

	/// <summary>
	/// The material stored under key for the level, or null.
	/// </summary>
	public static Material GetDynamicMaterial(string levelName, string key)
	{
		return null;
	}

	/// <summary>
	/// The texture stored under key for the level, or null.
	/// </summary>
	public static Texture GetDynamicTexture(string levelName, string key)
	{
		return null;
	}

	/// <summary>
	/// The object of that load type in the subfolder, or null.
	/// </summary>
	public static Object GetDynamicObject(DynamicLoadEvent.LoadOptionsEnum objectType, string subfolder, string objectName)
	{
		return null;
	}
}
