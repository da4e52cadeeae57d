/*
 * Each LateUpdate turns obj's local y position into a field of view, and its local scale into a
 * zoom and a pan offset, then hands both to this object's PanCamera.
 */
using UnityEngine;

[AddComponentMenu("Bluefen Games/Camera/FOVAnimator")]
public class FOVAnimator : MonoBehaviour {
  public bool muteEvent;
  public GameObject obj;
  public string objName;
  public float FOVOffset = 0;
  
  public float tempFOV;
  public float tempZoom;
  public float tempXOffset;
  public float tempYOffset;
  public float maxX = 0.21f;
  public float maxY = 0.21f;
  // Use this for initialization
  void Start () {
  }
  
  // Update is called once per frame
  void LateUpdate () {
    // 114.59156 is 2 × 180/π, so this is 2·atan in degrees: y = 0.35 gives 35 and about 32.3°.
    tempFOV = 114.59156f*Mathf.Atan(20.25f/(2*(obj.transform.localPosition.y*100)))+FOVOffset;
    tempZoom = tempFOV*obj.transform.localScale.z;
    tempXOffset = maxX*-obj.transform.localScale.x;
    tempYOffset = maxY*obj.transform.localScale.y;
    GetComponent<PanCamera>().setFOV(tempZoom);
    GetComponent<PanCamera>().setOffset(tempXOffset,tempYOffset);
  }
}
