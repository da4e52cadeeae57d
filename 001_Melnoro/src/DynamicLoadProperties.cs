/*
 * Instantiates a background mesh prefab and a light-group prefab for this object from Resources.
 * Each is named after the object's name plus a suffix, or after a custom name, and is created only
 * when no GameObject of that name exists yet. Prefabs are searched in mobile folders before the
 * others, under a subfolder named after the loaded level. They are then parented under the scene
 * objects "Geo" and "Lights".
 */
using UnityEngine;

[AddComponentMenu("Bluefen Games/Camera/DynamicLoadProperties")]
public class DynamicLoadProperties : MonoBehaviour {
  public bool useCustomBGMesh;
  public string customBGMeshName;
  public bool useCustomLightgroup;
  public string customLightgroupName;
  public bool loadBGMesh = true;
  public bool loadLightgroup = true;
  // Use this for initialization
  void Start () {
  }
  
  // Update is called once per frame
  void LateUpdate () {
  }
  
  public void dynamicallyLoadBG() {
    string meshName;
    GameObject newMesh;
    string objName = this.transform.name;
    // The flags are read from whatever object GameObject.Find returns for this name, which is this
    // component's object only when the name is unique in the scene.
    if (GameObject.Find(objName).GetComponent<DynamicLoadProperties>().loadBGMesh) {
      if (GameObject.Find(objName).GetComponent<DynamicLoadProperties>().useCustomBGMesh) {
        meshName = GameObject.Find(objName).GetComponent<DynamicLoadProperties>().customBGMeshName;
      } else {
        meshName = objName + "_BGMesh";
      }
      if (GameObject.Find(meshName) == null) {
        Object loadedMesh = null;
        // The first hit wins: for example, object "Hall" in level "Castle" tries
        // DynamicLoad/Backgrounds_mobile/Castle/Hall_BGMesh, then the Backgrounds, Insets_mobile
        // and Insets folders.
        loadedMesh = Resources.Load("DynamicLoad/Backgrounds_mobile/" + PosUnityHelper.GetLoadedLevelName() + "/" + meshName);
        if (loadedMesh == null){
          loadedMesh = Resources.Load("DynamicLoad/Backgrounds/" + PosUnityHelper.GetLoadedLevelName() + "/" + meshName);
        }
        if (loadedMesh == null) {
          loadedMesh = Resources.Load("DynamicLoad/Insets_mobile/" + PosUnityHelper.GetLoadedLevelName() + "/" + meshName);
        }
        if (loadedMesh == null){
          loadedMesh = Resources.Load("DynamicLoad/Insets/" + PosUnityHelper.GetLoadedLevelName() + "/" + meshName);
        }
        // If no folder holds the prefab, the call ends without creating anything or reporting it.
        if (loadedMesh != null) {
          newMesh = Instantiate(loadedMesh) as GameObject;
          newMesh.name = meshName;
          newMesh.transform.parent = GameObject.Find("Geo").transform;
        }
      }
    }
  }
  
  /// <summary>
  /// Returns the new light group, or null when loading is off, when an object of that name already
  /// exists, or when no prefab is found.
  /// </summary>
  public GameObject dynamicallyLoadLightgroup() {
    GameObject returnObj = null;
    string objName = this.transform.name;
    string lightGroupName;
    if (useCustomLightgroup) {
      lightGroupName = customLightgroupName;
    }
    else {
      lightGroupName = objName + "_LightGroup";
    }
    if (GameObject.Find(objName).GetComponent<DynamicLoadProperties>().loadLightgroup) {
      if (GameObject.Find(lightGroupName) == null) {
        Object loadedLightGroup = null;
        loadedLightGroup = Resources.Load("DynamicLoad/Lights_mobile/" + Application.loadedLevelName + "/" + lightGroupName);
        if (loadedLightGroup == null) {
          loadedLightGroup = Resources.Load("DynamicLoad/Lights/" + PosUnityHelper.GetLoadedLevelName() + "/" + lightGroupName);
        }
        if (loadedLightGroup != null) {
          returnObj = Instantiate(loadedLightGroup) as GameObject;
          returnObj.name = lightGroupName;
          returnObj.transform.parent = GameObject.Find("Lights").transform;
        }
      }
    }
    return returnObj;
  }
}
