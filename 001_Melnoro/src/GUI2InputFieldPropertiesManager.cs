/*
 * Each frame copies two shared color variables into an InputField, one as its normal color and one
 * as its selection color. When no InputField is assigned, the one on this object is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI2InputFieldPropertiesManager : MonoBehaviour {
  public InputField inputFieldObj;
  
  public VariableColor normalColor;
  public string normalColorVariableName;
  
  public VariableColor selectionColor;
  public string selectionColorVariableName;
  
  void Awake() {
    if (inputFieldObj == null){
      inputFieldObj = GetComponent<InputField>();
    }
  }
  /// <summary>
  /// Unassigned variables are found by their GameObject names, as the transitions find theirs.
  /// </summary>
  void Start () {
    if (normalColor == null && !string.IsNullOrEmpty(normalColorVariableName)){
      normalColor = GameObject.Find(normalColorVariableName).GetComponent<VariableColor>();
    }
    if (selectionColor == null && !string.IsNullOrEmpty(selectionColorVariableName)){
      selectionColor = GameObject.Find(selectionColorVariableName).GetComponent<VariableColor>();
    }
  }
  
  // Update is called once per frame
  void Update () {
    UpdateProperties ();
  }
  
  void UpdateProperties() {
    if (inputFieldObj != null) {
      // ColorBlock is a struct, so it is copied, changed and assigned back; changing
      // inputFieldObj.colors.normalColor in place would not compile.
      ColorBlock newColors = inputFieldObj.colors;
      // Both variables must be assigned, or found in Start, before the first Update.
      newColors.normalColor = normalColor.value;
      inputFieldObj.colors = newColors;
      inputFieldObj.selectionColor = selectionColor.value;
    }
  }
}
