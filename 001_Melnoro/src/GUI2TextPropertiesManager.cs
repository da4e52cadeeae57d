using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copies a shared colour value onto a Text component every frame.
/// </summary>
public class GUI2TextPropertiesManager : MonoBehaviour
{
    public Text textObj;
    
    public VariableColor textColor;
    public string textColorVariableName;

	// Awake is called when the script instance is being loaded.
	void Awake () {
        if (textObj == null){
            textObj = GetComponent<Text>();
        }
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        UpdateProperties();
	}

    void UpdateProperties()
    {
        if (textObj != null){
            // textColor must be assigned or this throws on each frame.
            textObj.color = textColor.value;
        }    
    }
    
}
