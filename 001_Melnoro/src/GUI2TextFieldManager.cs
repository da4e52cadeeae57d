/*
 * Wraps one Text component and forwards key and token changes to whichever of the optional
 * GUI2TextSetter or GUI2TokenSetter is assigned. Each call does nothing when its setter is absent.
 * GetValue reads the displayed text, which is what table sorting and filtering compare.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUI2TextFieldManager : MonoBehaviour
{
    /// <summary>
    /// The new modifier hides the inherited Object name; GetTextFieldIndex matches against this
    /// field.
    /// </summary>
    public new string name;
    public Text textField;
    public GUI2TextSetter keySetter;
    public GUI2TokenSetter tokenSetter;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    public string GetValue()
    {
        return textField.text;
    }

    public void SetKey(string inKey)
    {
        if (keySetter != null){
            keySetter.ChangeKey(inKey);
        }
    }

    public void SetTokenKey(string inKey)
    {
        if (tokenSetter != null){
            tokenSetter.ChangeKey(inKey);
        }
    }
    
    public void SetTokenValue(string inToken, string inValue, bool updateText)
    {
        if (tokenSetter != null){
            tokenSetter.SetToken(inToken, inValue, updateText);
        }
    }
    
    public void SetTokenList(List<GUI2TokenSetterTokenData> inTokenList, bool updateText)
    {
        if (tokenSetter != null){
            tokenSetter.SetTokenList(inTokenList, updateText);
        }
    }
    
    public void ResetToDefaultKey()
    {
        // The key setter takes precedence; the token setter is reset only when no key setter is
        // assigned.
        if (keySetter != null){
            keySetter.ResetToDefaultKey();
        }else if (tokenSetter != null){
            tokenSetter.ResetToDefaultKey();
        }
    }
    
}
