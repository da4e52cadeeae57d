/*
 * Gives a hotspot name and a marker name to the hotspot key manager in the scene, which sets that
 * hotspot key. Out is always true.
 */
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.LogicManager.MinigameDev;

/// <summary>
/// EvdaZoNode class.
/// </summary>
[NodePath("Meta")]
[FriendlyName("Rue Set Hotspot Key")]
public class EvdaZoMeta_RueSetHotspotKey : PosScriptLogic
{
    public GameObject obj1;
    public GameObject obj2;
    public GameObject obj3;
    public GameObject obj4;
    public GameObject obj5;
    public GameObject obj6;
    public GameObject obj7;

    public bool Out
    {
        get { return true; }
    }


    public void In([FriendlyName("Name")]string inName, [FriendlyName("Marker Name")]string inMarkerName)
    {

        SetHotspot(inName, inMarkerName);

    }

    /// <summary>
    /// Looks the manager object up by name on every call instead of keeping a reference to it.
    /// </summary>
    private void SetHotspot(string inName, string inMarkerName)
    {

        // Requires an active object named "HotspotKeyManager" that carries
        // MelsaRixHotspotKeyManager.
        GameObject.Find("HotspotKeyManager").GetComponent<MelsaRixHotspotKeyManager>().SetHotspotKey(inName, inMarkerName);

    }


}
