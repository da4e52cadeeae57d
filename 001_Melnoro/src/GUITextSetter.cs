/*
 * Fills the attached GUIText with the translation of a key built from TranslationPrefix and the
 * GameObject name. It sets the material color once in Start and translates again when the gameplay
 * language changes.
 */
using UnityEngine;

public class GUITextSetter : MonoBehaviour
{
    public string TranslationPrefix;
    private string key;
    
    public Color color = Color.white;
    
    private string LastLanguage = string.Empty;

    // Use this for initialization
    public void Start()
    {
        // The key must be built before the first CheckLanguage call, which Start makes next.
        key = TranslationPrefix + name;

        // Set the language
        CheckLanguage();
        
        // Set the color 
        GetComponent<GUIText>().material.color = color;
    }

    public void Update()
    {
      CheckLanguage();
    }
    
    void CheckLanguage()
    {
      if (LastLanguage != PosPrefsManager.GetGameplayLanguage())
      {
        GetComponent<GUIText>().text = PosTranslator.GetValue(key, key);
        LastLanguage = PosPrefsManager.GetGameplayLanguage();
      }
    }
}
