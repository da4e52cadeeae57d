using UnityEngine;
using UnityEngine.UI;


public class GUI2ImagePropertiesManager : MonoBehaviour {
  public Image imageObj;
  
  [Space(15)]
  public VariableColor color;
  public string colorVariableName;
  
  [Space(15)]
  public bool ignoreAlpha = false;
  
  /// <summary>
  /// Falls back to an Image on this object when none is assigned.
  /// </summary>
  void Awake() {
    if (imageObj == null){
      imageObj = GetComponent<Image>();
    }
  }
  /// <summary>
  /// An unassigned variable is found by its GameObject name, as the transitions find theirs.
  /// </summary>
  void Start () {
    if (color == null && !string.IsNullOrEmpty(colorVariableName)){
      color = GameObject.Find(colorVariableName).GetComponent<VariableColor>();
    }
  }
  
  // Update is called once per frame
  void Update () {
    // Rewritten every frame, so colours set elsewhere are overwritten.
    UpdateProperties ();
  }
  
  void UpdateProperties() {
    if (imageObj != null && color != null) {
      if (ignoreAlpha) {
        // Alpha is forced to 1.
        imageObj.color = new Color(color.value.r,color.value.g,color.value.b,1f);
      } else {
        imageObj.color = color.value;
      }
    }
  }
}
