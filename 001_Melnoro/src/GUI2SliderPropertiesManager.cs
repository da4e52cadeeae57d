/*
 * Each frame sets a slider's value from a shared float variable or, if none is set, from one
 * channel of a shared color variable, so the slider shows the variable rather than holding its own
 * value. When no slider is assigned, the one on this object is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI2SliderPropertiesManager : MonoBehaviour {
  public Slider sliderObj;
  
  [Space(15)]
  public VariableFloat floatVariable;
  public string floatVariableName;
  
  [Space(15)]
  public VariableColor colorVariable;
  public string colorVariableName;
  public ChannelList convertedChannel;
  
  public enum ChannelList {
    Red = 0,
    Green = 10,
    Blue = 20,
    Alpha = 30
  }
  
  void Awake() {
    if (sliderObj == null){
      sliderObj = GetComponent<Slider>();
    }
  }
  /// <summary>
  /// Unassigned variables are found by their GameObject names, as the transitions find theirs.
  /// </summary>
  void Start () {
    if (floatVariable == null && !string.IsNullOrEmpty(floatVariableName)){
      floatVariable = GameObject.Find(floatVariableName).GetComponent<VariableFloat>();
    }
    if (colorVariable == null && !string.IsNullOrEmpty(colorVariableName)){
      colorVariable = GameObject.Find(colorVariableName).GetComponent<VariableColor>();
    }
  }
  
  // Update is called once per frame
  void Update () {
    UpdateProperties ();
  }
  
  void UpdateProperties() {
    if (sliderObj != null) {
      if (floatVariable != null) {
        // Assigned every frame, so a value the user drags to is replaced on the next Update; the
        // Slider clamps it to its own min and max.
        sliderObj.value = floatVariable.value;
      } else if (colorVariable != null) {
        switch(convertedChannel) {
          case ChannelList.Red:
            sliderObj.value = colorVariable.value.r;
            break;
  
          case ChannelList.Green:
            sliderObj.value = colorVariable.value.g;
            break;
  
          case ChannelList.Blue:
            sliderObj.value = colorVariable.value.b;
            break;
          
          // Alpha, and any other enum value, reads the alpha channel.
          default:
            sliderObj.value = colorVariable.value.a;
            break;
        }
      }
    }
  }
}
