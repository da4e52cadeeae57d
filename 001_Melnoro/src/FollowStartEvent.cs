/*
 * Sequencer event that makes one object follow another by handing the target's transform to the
 * object's FollowBehavior. Each object comes from its stored name via GameObject.Find, or, when an
 * argument other than None is chosen, from a name read out of PosScript.GlobalContext under that
 * argument's enum name.
 */
using UnityEngine;

public class FollowStartEvent : GameEvent
{
    public bool muteEvent;

    public GameObject obj;
    public string objName;
    public argsEnum objArgument;
    /// <summary>
    /// Each member's name, such as EventArg3, is the key used to read a string from
    /// PosScript.GlobalContext; None means use the name field.
    /// </summary>
    public enum argsEnum
    { None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8, EventArg9, EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15 }

    public GameObject followTarget;
    public string followTargetName;
    public argsEnum followTargetArgument;

    public override void Reload()
    {
        if (obj && obj.name != objName)
        {
            objName = obj.name;
        }

        if (followTarget && followTarget.name != followTargetName)
        {
            followTargetName = followTarget.name;
        }
    }

    public void Start()
    {
        if (!muteEvent)
        {
            if (objName != null) { obj = GameObject.Find(objName); }

            if (followTargetName != null) { followTarget = GameObject.Find(followTargetName); }
        }
    }

    public override void Play()
    {
        if (!muteEvent)
        {
            // An argument other than None overrides both the assigned object and objName, and
            // overwrites objName with the looked-up name.
            if (!obj && objArgument.ToString().Equals("None")) { obj = GameObject.Find(objName); }

            if (!objArgument.ToString().Equals("None"))
            {
                objName = PosScript.GlobalContext.Get<string>(objArgument.ToString());
                obj = GameObject.Find(objName);
            }

            if (!followTarget && followTargetArgument.ToString().Equals("None")) { followTarget = GameObject.Find(followTargetName); }

            if (!followTargetArgument.ToString().Equals("None"))
            {
                followTargetName = PosScript.GlobalContext.Get<string>(followTargetArgument.ToString());
                followTarget = GameObject.Find(followTargetName);
            }

            if (followTarget)
            {
                if (obj && obj.GetComponent<FollowBehavior>() != null)
                {
                    // Cross-fades over 0.5 s into the clip named by
                    // CharacterProperties.currentLocomotionGroup unless it is already playing; the
                    // object therefore also needs Animation and CharacterProperties components.
                    if (!obj.GetComponent<Animation>().IsPlaying(obj.GetComponent<CharacterProperties>().currentLocomotionGroup))
                    {
                        obj.GetComponent<Animation>().CrossFade(obj.GetComponent<CharacterProperties>().currentLocomotionGroup,.5f);
                    }

                    obj.GetComponent<FollowBehavior>().targetObject = followTarget.transform;
                }
                else { Debug.LogWarning("Warning, no object was found.  Make sure the field is properly assigned"); }
            }
            else { Debug.LogWarning("Warning, no FollowTarget object was found.  Make sure the field is properly assigned"); }
        }

        base.Play();
    }

    public override void Stop()
    {
        base.Stop();
    }

}
