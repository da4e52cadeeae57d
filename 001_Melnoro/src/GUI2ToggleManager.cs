using UnityEngine;
using UnityEngine.UI;

public class GUI2ToggleManager : MonoBehaviour
{
    public new string name;
    public Toggle toggle;
    
    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }
    
    public virtual bool GetValue()
    {
        return toggle.isOn;
    }

    public virtual void SetValue(bool inValue)
    {
        toggle.isOn = inValue;
    }

    /// <summary>
    /// Setting isOn fires the Toggle's onValueChanged, just as SetValue does.
    /// </summary>
    public virtual void Toggle()
    {
        toggle.isOn = !toggle.isOn;
    }
}
