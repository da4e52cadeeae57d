/*
 * Writes a label and the slider's value, raw or normalized, as text. The text is refreshed in
 * Start, when normalize changes, and, with autoUpdate on, whenever the value differs from last
 * frame's.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI2SliderManager : MonoBehaviour {
  public Slider sliderObj;
  
  [Space(15)]
  public string label;
  public Text labelObj;
  
  [Space(15)]
  public Text valueObj;
  public int decimalCount;
  public bool normalize = false;
  public bool autoUpdate;
  
  /// <summary>
  /// Starts at 0, so a slider already at 0 is not redrawn until it moves; Start has already written
  /// its text.
  /// </summary>
  private float previousValue = 0f;
  
  // Use this for initialization
  void Start () {
    if (labelObj != null && label != null && !label.Equals(string.Empty)) {
      labelObj.text = label;
    }
    UpdateValueText();
  }
  
  // Update is called once per frame
  void Update () {
    // The setters below do not refresh the text, so without autoUpdate, UpdateValueText must be
    // called after them.
    if (autoUpdate && previousValue != sliderObj.value) {
      previousValue = sliderObj.value;
      UpdateValueText();
    }
  }
  
  public float GetSliderValue() {
    return sliderObj.value;
  }
  
  public float GetSliderValueNormalized() {
    return sliderObj.normalizedValue;
  }
  
  public void SetNormalizeState(bool inState) {
    normalize = inState;
    UpdateValueText();
  }
  
  public void SetSliderValue(float inValue) {
    sliderObj.value = inValue;
  }
  
  public void SetSliderValueNormalized(float inValue) {
    sliderObj.normalizedValue = inValue;
  }
  
  public void UpdateValueText() {
    if (valueObj != null) {
      float tempGUI2SliderValue = sliderObj.value;
      if (normalize) {
        tempGUI2SliderValue = sliderObj.normalizedValue;
      }
      // decimalCount picks the format: 2 gives "F2", so 0.456 shows as 0.46.
      valueObj.text = tempGUI2SliderValue.ToString("F"+decimalCount);
    }
  }
}
