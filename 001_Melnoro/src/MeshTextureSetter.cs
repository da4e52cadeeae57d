using UnityEngine;

/// <summary>
/// Keeps a mesh's main texture translated for the current gameplay language, as GUITextMeshSetter
/// does for a TextMesh's text. The key names a texture in PosTranslator's texture table.
/// </summary>
public class MeshTextureSetter : MonoBehaviour
{
    public string key;
    
    private string LastLanguage = string.Empty;
    
    // Use this for initialization
    public void Start()
    {
        CheckLanguage();
    }

    public void Update()
    {
        CheckLanguage();
    }
    
    void CheckLanguage ()
    {
        // Compares the language each frame, but looks up the texture only when it changes.
        if (LastLanguage != PosPrefsManager.GetGameplayLanguage())
        {
            SetTexture();
        }
    }
    
    /// <summary>
    /// Callers check PosTranslator.HasTexture(key) first; an unknown key leaves the texture as it is.
    /// </summary>
    public void ChangeKey(string key)
    {
        this.key = key;
        SetTexture();
    }

    void SetTexture()
    {
        // The language is noted even without a texture, so a missing key is not looked up every frame.
        LastLanguage = PosPrefsManager.GetGameplayLanguage();
        if (!string.IsNullOrEmpty(key) && PosTranslator.HasTexture(key))
        {
            // Renderer.material is this renderer's own instance, so the shared asset is left alone.
            GetComponent<Renderer>().material.mainTexture = PosTranslator.GetTexture(key);
        }
    }
    
}
