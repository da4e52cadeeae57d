/*
 * Builds a translated string from key, replaces each token placeholder with its value, and writes
 * the result to a Text component. A token's value can itself be a translation key and can be
 * uppercased per token. Tokens are stored as GUI2TokenSetterTokenData entries in tokenList:
 * SetToken updates or appends one, and SetTokenList replaces the whole list. The text is rebuilt
 * when the gameplay language changes, when the key changes, or when a caller passes updateText.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GUI2TokenSetterTokenData
{
    public string token;
    public string value;
    public bool isKey;
    public bool forceUppercase;
}

public class GUI2TokenSetter : MonoBehaviour
{
    public Text textObj;
    public string key;
    public string defaultKey;
    public bool forceUppercase;
    
    public List<GUI2TokenSetterTokenData> tokenList;

    private string LastLanguage = string.Empty;

    void Awake () {
        if (textObj == null){
            textObj = GetComponent<Text>();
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
            textObj.text = UpdateTextValue(key);
            LastLanguage = PosPrefsManager.GetGameplayLanguage();
        }
    }
    
    public void ChangeKey(string key)
    {
        this.key = key;
        textObj.text = UpdateTextValue(key);
        LastLanguage = PosPrefsManager.GetGameplayLanguage();
    }
    
    public void RemoveTokensAll()
    {
        tokenList.RemoveRange(0, tokenList.Count);
    }

    public void ResetToDefaultKey()
    {
        key = defaultKey;
        textObj.text = UpdateTextValue(key);
    }


    public void SetToken(string inToken, string inValue, bool updateText)
    {
        bool tokenUpdated = false;
        for (int i = 0; i < tokenList.Count; i++){
            // Every entry with an equal token receives the value. A new entry is appended only
            // when none matched, and it has isKey and forceUppercase false.
            if (tokenList[i].token.Equals(inToken)){
                tokenUpdated = true;
                tokenList[i].value = inValue;
            }
        }
        if (! tokenUpdated){
            GUI2TokenSetterTokenData tsData = new GUI2TokenSetterTokenData();
            tsData.token = inToken;
            tsData.value = inValue;
            tokenList.Add(tsData);
        }
        if (updateText){
            textObj.text = UpdateTextValue(key);
        }
    }

    public void SetTokenList(List<GUI2TokenSetterTokenData> inTokenList, bool updateText)
    {
        // Stores the caller's list itself, so later SetToken calls modify that same list.
        tokenList = inTokenList;
        if (updateText){
            textObj.text = UpdateTextValue(key);
        }
    }

    public string UpdateTextValue(string key)
    {
        string newText = PosTranslator.GetValue(key, key);

        for (int i = 0; i < tokenList.Count; i++){
            string valueText = tokenList[i].value;
            if (tokenList[i].isKey){
                valueText = PosTranslator.GetValue(valueText, valueText);
            }
            if (tokenList[i].forceUppercase){
                valueText = valueText.ToUpper();
            }
            // Replacements run in list order over the already substituted text, so a value
            // containing a later token is replaced as well. With "{a}"→"{b}" followed by
            // "{b}"→"x", "{a}" ends as "x".
            newText = newText.Replace(tokenList[i].token, valueText);
        }

        // Whole-string uppercasing runs last, after the per-token values are in place.
        if (forceUppercase){
            newText = newText.ToUpper();
        }
        
        return newText;
    }
    
}
