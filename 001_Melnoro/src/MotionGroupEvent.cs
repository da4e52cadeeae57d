/*
 * Switches a character to another locomotion group when the event plays, finding the character by
 * its stored name if the reference is missing. The group name is written to CharacterProperties
 * and long-walk adjustment is turned off. If the Animation has a clip with the same name, that
 * clip is optionally crossfaded in and the speed changed; otherwise a warning is logged.
 */
using UnityEngine;

public class MotionGroupEvent : GameEvent {

	public bool muteEvent = false;
    public GameObject obj;
    public string objName;
    public string newMotionGroup;
    public bool crossfade = true;
    public float crossfadeTime = 0.5f;
    public float newSpeed;


    public override void Reload()
    {
        if (obj && obj.name != objName) {
            objName = obj.name;
        }
    }

    public override void Play () 
	{
        if (!muteEvent) {
            if (!obj) {
                obj = GameObject.Find(objName);
            }
            if (obj) {
                if (obj.GetComponent<CharacterProperties>() != null) {
                    // The group is recorded even when the clip check further down fails.
                    obj.GetComponent<CharacterProperties>().currentLocomotionGroup = newMotionGroup;
                    if (obj.GetComponent<CharacterProperties>().adjustLongWalks) {
                        obj.GetComponent<CharacterProperties>().adjustLongWalks = false;
                    }
                    if (obj.GetComponent<Animation>().GetClip(newMotionGroup) != null) {
                        //Play the new motion group
                        if (crossfade) {
                            // With crossfade off, no clip is started here; only the group and the
                            // speed change.
                            obj.GetComponent<Animation>().CrossFade(newMotionGroup, crossfadeTime);
                        }
                        // Zero leaves the current speed untouched.
                        if (newSpeed != 0) {
                            PosNaviHelper.SetSpeed(obj, newSpeed);
                        }
                    }
                    else {
                        Debug.LogWarning("Object " + objName + " does not have motion group " + newMotionGroup + " set up.");
                    }
                }
                else {
                    Debug.LogWarning("Object " + objName + " does not have a Character Properties component");
                }
            }
        }
		base.Play();
	}
	
	public override void Stop () 
	{
		
		
		base.Stop();
	}
}
