using UnityEngine;
using UnityEngine.UI;


public class GUI2ScrollbarPropertiesManager : MonoBehaviour {
  public Scrollbar scrollbarObj;
  
  public VariableColor handleNormalColor;
  public string handleColorVariableName;
  
  void Awake() {
    if (scrollbarObj == null){
      scrollbarObj = GetComponent<Scrollbar>();
    }
  }
  
  /// <summary>
  /// An unassigned variable is found by its GameObject name, as the transitions find theirs.
  /// </summary>
  void Start () {
    if (handleNormalColor == null && !string.IsNullOrEmpty(handleColorVariableName)){
      handleNormalColor = GameObject.Find(handleColorVariableName).GetComponent<VariableColor>();
    }
  }
  
  // Update is called once per frame
  void Update () {
    UpdateProperties ();
  }
  
  void UpdateProperties() {
    if (scrollbarObj != null) {
      // ColorBlock is a struct, so it is copied, changed and assigned back. handleNormalColor has
      // no null check and must be assigned.
      ColorBlock newColors = scrollbarObj.colors;
      newColors.normalColor = handleNormalColor.value;
      scrollbarObj.colors = newColors;
    }
  }
}
