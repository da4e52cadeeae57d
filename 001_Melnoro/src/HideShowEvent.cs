/*
 * Hides or shows a scene object's Renderer when played, finding the object either by its stored
 * name or by a name read from one of four event arguments.
 */
using UnityEngine;

public class HideShowEvent : GameEvent {

    // used for advanced hints...
    public enum ArgsEnum {
        /// <summary>
        /// Each Arg value reads the object name from the matching EventArg key of
        /// PosScript.GlobalContext.
        /// </summary>
        None,
        Arg1,
        Arg2,
        Arg3,
        Arg4
    }
    
    public bool muteEvent = false;
    
    public GameObject obj;
    public string objName;

    /// <summary>
    /// Set once any argument flag is on; obj is then looked up again on every play.
    /// </summary>
    private bool usingArg = false;
    public ArgsEnum ArgsNames;
    private bool argument1 = false;
    private bool argument2 = false;
    private bool argument3 = false;
    private bool argument4 = false;

    public bool hideObject = false;
    public bool showObject = false;


    public HideShowEvent() {}

    public override void Reload () {
        if(obj && obj.name != objName) {
            objName = obj.name;
        }
    }

    public override void Play() {

        if(muteEvent == false) {
           
            // set bollean
            switch(ArgsNames) {
                // None only clears usingArg; the flag check below sets it again if any argument
                // flag is already on.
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

            if(argument1 || argument2 || argument3 || argument4) {
                usingArg = true;
            }
            
            // check for event args
            if(usingArg == true) {
                // When several flags are on, the last one wins, for example Arg1 and Arg4 both on
                // give the EventArg4 name.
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
            
            // If both hideObject and showObject are set, the renderer ends enabled: hide turns it
            // off, then show sees it off and turns it back on. If no object or renderer is found,
            // nothing changes.
            Renderer rend = obj ? obj.GetComponent<Renderer>() : null;
            if(rend && rend.enabled == true && hideObject == true) {
                rend.enabled = false;
            }
            if(rend && rend.enabled == false && showObject == true) {
                obj.GetComponent<Renderer>().enabled = true;
            }
        }

        // keep at end of play for subtitle timing
        base.Play();
    }

    /// <summary>
    /// There is no state to undo, so a hidden object stays hidden after the event ends.
    /// </summary>
    public override void Stop() {
        base.Stop();
    }
}
