/*
 * Sets a TextMesh to the translation of key and its renderer's material color, then translates
 * again whenever the gameplay language differs from the last one used.
 */
using UnityEngine;

public class GUITextMeshSetter : MonoBehaviour
{
    public string key;
    
    public Color color = Color.white;
    
    private string LastLanguage = string.Empty;
    
    // Use this for initialization
    public void Start()
    {
        // Set the color 
        GetComponent<Renderer>().material.color = color;
        
        // Set the language
        CheckLanguage();
    }

    public void Update()
    {
        CheckLanguage();
    }
    
    void CheckLanguage ()
    {
        if (LastLanguage != PosPrefsManager.GetGameplayLanguage())
        {
            // The TextMesh is looked up each time the language changes instead of being cached.
            TextMesh textObj = gameObject.GetComponent<TextMesh>();
            textObj.text = PosTranslator.GetValue(key, key);
            LastLanguage = PosPrefsManager.GetGameplayLanguage();
        }
    }
    
    public void ChangeKey(string key)
    {
        this.key = key;
        TextMesh textObj = gameObject.GetComponent<TextMesh>();
        textObj.text = PosTranslator.GetValue(key, key);
        // Recording the language here keeps the next Update from translating the same key again.
        LastLanguage = PosPrefsManager.GetGameplayLanguage();
    }
    
}
