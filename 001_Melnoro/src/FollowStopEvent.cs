/*
 * Sequencer event that ends an object's following: it resolves the object by name or GlobalContext
 * argument as FollowStartEvent does, then tells its FollowBehavior to stop and clears the target.
 */
using UnityEngine;

public class FollowStopEvent : GameEvent
{
    public bool muteEvent;

    public bool instantStop;

    public GameObject obj;
    public string objName;
    public argsEnum objArgument;
    public enum argsEnum
    { None, EventArg1, EventArg2, EventArg3, EventArg4, EventArg5, EventArg6, EventArg7, EventArg8, EventArg9, EventArg10, EventArg11, EventArg12, EventArg13, EventArg14, EventArg15 }

    public override void Reload()
    {
        if (obj && obj.name != objName)
        {
            objName = obj.name;
        }
    }

    public void Start()
    {
        if (!muteEvent)
        {
            if (objName != null) { obj = GameObject.Find(objName); }
        }
    }

    public override void Play()
    {
        if (!muteEvent)
        {
            if (!obj && objArgument.ToString().Equals("None")) { obj = GameObject.Find(objName); }

            // An argument other than None replaces objName with the name stored in
            // PosScript.GlobalContext under that key.
            if (!objArgument.ToString().Equals("None"))
            {
                objName = PosScript.GlobalContext.Get<string>(objArgument.ToString());
                obj = GameObject.Find(objName);
            }

            if (obj && obj.GetComponent<FollowBehavior>() != null)
            {
                // With instantStop the walk is halted at once before FollowStop runs; targetObject
                // is cleared last in both cases.
                if (instantStop) { obj.GetComponent<FollowBehavior>().InstantlyStopWalking(); }

                obj.GetComponent<FollowBehavior>().FollowStop();
                obj.GetComponent<FollowBehavior>().targetObject = null;
            }
            else { Debug.LogWarning("Warning, no object or FollowBehavior was found.  Make sure the field is properly assigned"); }
        }

        base.Play();
    }

    public override void Stop()
    {
        base.Stop();
    }

}
