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
  // Use this for initialization
  void Start () {
  }
  
  // Update is called once per frame
  void Update () {
    UpdateProperties ();
  }
  
  void UpdateProperties() {
    if (inputFieldObj != null) {
      // ColorBlock is a struct: copy it, change it and assign it back, or the change never reaches
      // the field.
      ColorBlock newColors = inputFieldObj.colors;
      // There is no null check on the variables, so normalColor and selectionColor must both be
      // assigned.
      newColors.normalColor = normalColor.value;
      inputFieldObj.colors = newColors;
      inputFieldObj.selectionColor = selectionColor.value;
    }
  }
}
