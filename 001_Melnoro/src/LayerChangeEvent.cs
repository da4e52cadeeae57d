/*
 * Moves an object, and optionally all its descendants, to a fixed layer when played. Start turns
 * the chosen argument into a flag. Play then reads the object name from that EventArg key of
 * PosScript.GlobalContext and looks the object up again each time.
 */
using UnityEngine;

public class LayerChangeEvent : GameEvent {

    // used for advanced hints...
    public enum ArgsEnum {
        None,
        Arg1,
        Arg2,
        Arg3,
        Arg4
    }
    
    public bool muteEvent = false;
    
    public GameObject obj;
    public string objName;
    
    public bool changeChildren = false;

    /// <summary>
    /// Set in Play when any argument flag is on; with an argument, obj is always replaced by the
    /// lookup result.
    /// </summary>
    private bool usingArg = false;
    public ArgsEnum ArgsNames;
    private bool argument1 = false;
    private bool argument2 = false;
    private bool argument3 = false;
    private bool argument4 = false;

    public int newLayer;

    public LayerChangeEvent() {}

    public override void Reload () {
        if(obj && obj.name != objName) {
            objName = obj.name;
        }
    }

    public void Start() {

        if(muteEvent == false) {

            // set bollean
            switch(ArgsNames) {
                // The flags are only set here in Start, so a change to ArgsNames after Start has
                // no effect on Play.
                case ArgsEnum.None:
                    usingArg = false;
                    break;
                case ArgsEnum.Arg1:
                    argument1 = true;
                    break;
                case ArgsEnum.Arg2:
                    argument2 = true;
                    break;
                case ArgsEnum.Arg3:
                    argument3 = true;
                    break;
                case ArgsEnum.Arg4:
                    argument4 = true;
                    break;
            }
        }
    }

    public override void Play() {

        if(muteEvent == false) {
 
            if(argument1 || argument2 || argument3 || argument4) {
                usingArg = true;
            }
			
			// check for event args
            if(usingArg == true) {
				// If several flags are on, the last one wins, for example Arg2 and Arg3 both on
				// give the EventArg3 name.
				if(argument1==true) {
                objName = PosScript.GlobalContext.Get<string>("EventArg1");
				}
				if(argument2==true) {
					objName = PosScript.GlobalContext.Get<string>("EventArg2");
				}
				if(argument3==true) {
					objName = PosScript.GlobalContext.Get<string>("EventArg3");
				}
				if(argument4==true) {
					objName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
            }

            if(!obj || usingArg == true) {
                obj = GameObject.Find(objName);
            }
            
            // Without a found object neither step runs and the event just finishes.
            if(obj && obj.layer != newLayer) {
                obj.layer = newLayer;
            }
            
            if(changeChildren == true && obj) {
                SetLayerRecursively(obj, newLayer);
            }
        }

        // keep at end of play for subtitle timing
        base.Play();
    }

    public override void Stop() {
        base.Stop();
    }

    /// <summary>
    /// Public and static, so it can be called without an instance. It sets inObj and then recurses
    /// into each child, for example a root with two children and one grandchild gets four layer
    /// writes. A null root does nothing.
    /// </summary>
    public static void SetLayerRecursively(GameObject inObj, int inLayer) {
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
