/*
 * Holds one table row's text and toggle components by index and reads or writes them for the
 * owning GUI2TableManager, which sorts and filters rows through textFields. Indices are list
 * positions, so the table's column indices apply to every row only when rows share the same field
 * layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GUI2TableRowManager : MonoBehaviour, System.IComparable<GUI2TableRowManager>
{
    public List<GUI2TextFieldManager> textFields;
    public List<GUI2ToggleManager> toggleFields;
    
    public GUI2TableManager tableManager;


    protected virtual void Start ()
    {
    
    }
    
    protected virtual void Update ()
    {
    
    }


    public virtual int CompareTo(GUI2TableRowManager other)
    {
        // Returns 1 for every pair; GUI2TableManager sorts with its own comparisons rather than
        // this one.
        return 1; //by default, don't sort
    }


    public virtual void Display(bool inState)
    {

    }

    public virtual int GetTextFieldIndex(string inName)
    {
        int index = -1;
        
        for (int i = 0; i < textFields.Count; i++){
            // Case-insensitive name match that keeps scanning, so with duplicate names the last
            // index wins; the result is -1 when none match.
            if (textFields[i].name.ToLower().Equals(inName.ToLower())){
                index = i;
            }
        }
        
        return index;
    }
    
    public virtual string GetTextFieldValue(int inIndex)
    {
        return textFields[inIndex].GetValue();
    }

    public virtual bool GetToggleValue(int inIndex)
    {
        return toggleFields[inIndex].GetValue();
    }

    public virtual void SetTextField(int inIndex, string inValue)
    {
        textFields[inIndex].textField.text = inValue;
    }

    public virtual void SetToggle(int inIndex, bool inValue)
    {
        toggleFields[inIndex].SetValue(inValue);
    }
}
