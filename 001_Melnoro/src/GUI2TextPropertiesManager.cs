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
	
	/// <summary>
	/// An unassigned variable is found by its GameObject name, as the transitions find theirs.
	/// </summary>
	void Start () {
        if (textColor == null && !string.IsNullOrEmpty(textColorVariableName)){
            textColor = GameObject.Find(textColorVariableName).GetComponent<VariableColor>();
        }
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
