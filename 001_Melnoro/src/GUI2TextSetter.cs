/*
 * Shows the translation of key in a Text component, uppercased on request, and redraws whenever
 * the gameplay language differs from the one last rendered.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GUI2TextSetter : MonoBehaviour
{
    public string key;
    public string defaultKey;

    public bool forceUppercase;
    
    public Text textUI;

    private string LastLanguage = string.Empty;

    void Awake () {
        if (textUI == null){
            textUI = gameObject.GetComponent<Text>();
        }
    }

    void Update()
    {
        CheckLanguage();
    }
    
    void CheckLanguage ()
    {
        if (LastLanguage != PosPrefsManager.GetGameplayLanguage())
        {
            UpdateText();
        }
    }
    
    public void ChangeKey(string key)
    {
        this.key = key;
        UpdateText();
    }
    
    void UpdateText()
    {
        textUI.text = PosTranslator.GetValue(key, key);
        if (forceUppercase){
            textUI.text = textUI.text.ToUpper();
        }
        // Recording the language after each redraw stops Update from redrawing every frame;
        // ChangeKey and ResetToDefaultKey refresh it the same way.
        LastLanguage = PosPrefsManager.GetGameplayLanguage();
    }

    public void ResetToDefaultKey()
    {
        key = defaultKey;
        UpdateText();
    }
    
}
