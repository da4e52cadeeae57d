using UnityEngine;

/// <summary>
/// Sits on the scene object "HotspotKeyManager". The Rue Set Hotspot Key node hands it a hotspot
/// and the marker it belongs at: the hotspot object is moved onto the marker.
/// </summary>
public class MelsaRixHotspotKeyManager : MonoBehaviour
{
	/// <summary>
	/// Puts the hotspot object with this name at the marker object's position and rotation. A
	/// missing object leaves it where it is.
	/// </summary>
	public void SetHotspotKey(string hotspotName, string markerName)
	{
		GameObject hotspot = GameObject.Find(hotspotName);
		GameObject marker = GameObject.Find(markerName);
		if (hotspot == null || marker == null)
		{
			Debug.LogWarning("Hotspot key " + hotspotName + ": no object or no marker " + markerName);
			return;
		}
		hotspot.transform.position = marker.transform.position;
		hotspot.transform.rotation = marker.transform.rotation;
	}
}
