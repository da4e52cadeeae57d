/*
 * Moves an object, and optionally all its descendants, to a new layer; both the object name and
 * the layer number can come from event arguments in PosScript.GlobalContext.
 */
using UnityEngine;
using System;

public class LayerChangeAdvancedEvent : GameEvent {

    public bool muteEvent = false;
    
    public GameObject obj;
    public string objName;

    public bool changeChildren = false;

	/// <summary>
	/// The member name is used as the context key, so EventArg3 reads "EventArg3"; None means no
	/// argument.
	/// </summary>
	public enum argsEnum {
		None,
		EventArg1,
		EventArg2,
		EventArg3,
		EventArg4,
		EventArg5,
		EventArg6,
		EventArg7,
		EventArg8,
		EventArg9,
		EventArg10,
		EventArg11,
		EventArg12,
		EventArg13,
		EventArg14,
		EventArg15
	}
	
	public argsEnum objArgument;
	public argsEnum newLayerArgument;

    public int newLayer;

	private int tempLayer;

    public LayerChangeAdvancedEvent() {}
	
    public override void Reload () {
        if(obj && obj.name != objName) {
            objName = obj.name;
        }
    }

    /// <summary>
    /// Finds obj by name at start when it was not assigned.
    /// </summary>
    public void Start() {

        if(muteEvent == false) {

            if(!obj) {
                obj = GameObject.Find(objName);
            }
        }
    }

    public override void Play() {

        if(muteEvent == false) {

			if(!obj && objArgument.ToString().Equals("None")) {
				obj = GameObject.Find(objName);
			}
			
			// An object argument overrides obj and objName on every play.
			if(!objArgument.ToString().Equals("None")) {
				objName = PosScript.GlobalContext.Get<string>(objArgument.ToString());
				obj = GameObject.Find(objName);
			}
			
			// The layer argument is stored as text and parsed, and int.Parse throws a
			// FormatException on non-numeric text. When no object was found, newLayer is used.
			if(obj && !newLayerArgument.ToString().Equals("None")) {
				tempLayer = int.Parse(PosScript.GlobalContext.Get<string>(newLayerArgument.ToString()));
			} else {
				tempLayer = newLayer;
			}
			
			
			
			if(obj && obj.layer != tempLayer) {
				obj.layer = tempLayer;
			}
			
			if(changeChildren == true && obj) {
				SetLayerRecursively(obj, tempLayer);
			}
        }

        // keep at end of play for subtitle timing
        base.Play();
    }

    public override void Stop() {
        base.Stop();
    }

    /// <summary>
    /// Sets the root first and then every descendant, depth first.
    /// </summary>
    private void SetLayerRecursively(GameObject inObj, int inLayer) {
        if (null == inObj) {
            return;
        }

        inObj.layer = inLayer;
            
        foreach (Transform child in inObj.transform) {
            if (null == child) {
                continue;
            }
                
            SetLayerRecursively(child.gameObject, inLayer);
        }
    }
}
