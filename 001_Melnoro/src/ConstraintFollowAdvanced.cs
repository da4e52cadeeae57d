/*
 * Copies the chosen position and rotation axes of obj1 onto this object. Switches choose whether
 * obj1's local or world values are read, and whether they are written as local or world values.
 * useLateUpdate picks whether the work runs in Update or LateUpdate, and no work is done in a
 * frame where obj1 is null. Unlike ConstraintFollow, angles are not mapped to -180..180 before the
 * multiplier is applied.
 */
using UnityEngine;

[AddComponentMenu("Bluefen Games/Camera/ArrayTest")]
public class ConstraintFollowAdvanced : MonoBehaviour {
  public GameObject obj1;
  public bool followX;
  public bool followY;
  public bool followZ;
  public bool localPosition = false;
  public bool followRotX;
  public bool followRotY;
  public bool followRotZ;
  public bool useLateUpdate = false;
  
  private float newX;
  private float newY;
  private float newZ;
  private float newRotX;
  private float newRotY;
  private float newRotZ;
  private Vector3 newTransform;
  private Vector3 newRotation;
  public bool applyAsLocalPosition;
  public bool localRotation = true;
  public Vector3 rotMultiplier = Vector3.one;
  public bool applyAsLocalRotation = true;
  
  // Use this for initialization
  void Start () {
  }
  
  // Update is called once per frame
  void Update () {
    // Exactly one of Update and LateUpdate calls calculateTransform, so the transform is set once
    // per frame.
    if( useLateUpdate == false ){
      calculateTransform();
    }
  }

  void LateUpdate(){
    if( useLateUpdate == true ){
      calculateTransform();
    }
  }
  
  void calculateTransform(){
    if( obj1!=null ){
      
      if( localPosition == true ){
        if( followX == true ){
          newX = obj1.transform.localPosition.x;
        }else{
          newX = this.transform.position.x;
        }
        if( followY == true ){
          newY = obj1.transform.localPosition.y;
        }else{
          newY = this.transform.position.y;
        }
        if( followZ == true ){
          newZ = obj1.transform.localPosition.z;
        }else{
          newZ = this.transform.position.z;
        }
      }else{
        if( followX == true ){
          newX = obj1.transform.position.x;
        }else{
          newX = this.transform.position.x;
        }
        if( followY == true ){
          newY = obj1.transform.position.y;
        }else{
          newY = this.transform.position.y;
        }
        if( followZ == true ){
          newZ = obj1.transform.position.z;
        }else{
          newZ = this.transform.position.z;
        }
      }
      
      // Unfollowed rotation axes keep this object's own angles, read in the same space, local or
      // world, that localRotation chooses for obj1.
      if( localRotation == true ){
        if( followRotX == true ){
          newRotX = obj1.transform.localEulerAngles.x;
        }else{
          newRotX = this.transform.localEulerAngles.x;
        }
        if( followRotY == true ){
          newRotY = obj1.transform.localEulerAngles.y;
        }else{
          newRotY = this.transform.localEulerAngles.y;
        }
        if( followRotZ == true ){
          newRotZ = obj1.transform.localEulerAngles.z;
        }else{
          newRotZ = this.transform.localEulerAngles.z;
        }
      }else{
        if( followRotX == true ){
          newRotX = obj1.transform.eulerAngles.x;
        }else{
          newRotX = this.transform.eulerAngles.x;
        }
        if( followRotY == true ){
          newRotY = obj1.transform.eulerAngles.y;
        }else{
          newRotY = this.transform.eulerAngles.y;
        }
        if( followRotZ == true ){
          newRotZ = obj1.transform.eulerAngles.z;
        }else{
          newRotZ = this.transform.eulerAngles.z;
        }
      }
      
      newTransform.Set(newX,newY,newZ);
      // Euler angles read back in 0..360, so the multiplier scales the raw value: obj1 at 350°
      // with a multiplier of 0.5 gives 175°, not -5°.
      newRotation.Set(newRotX*rotMultiplier.x, newRotY*rotMultiplier.y,newRotZ*rotMultiplier.z);
      
      // Nothing is written for a group whose axes are all unfollowed; otherwise the unfollowed
      // axes are rewritten with the values just read.
      if( followX == true || followY == true || followZ == true ){
        if( applyAsLocalPosition == true ){
          gameObject.transform.localPosition = newTransform;
        }else{
          gameObject.transform.position = newTransform;
        }
      }
      
      if( followRotX == true || followRotY == true || followRotZ == true ){
        // applyAsLocalRotation is independent of localRotation, so an angle read in local space
        // may be written as a world angle, or the reverse.
        if( applyAsLocalRotation == true ){
          gameObject.transform.localEulerAngles = newRotation;
        }else{
          gameObject.transform.eulerAngles = newRotation;
        }
      }
    }
  }
}
