/*
 * Switches the AudioListener on a chosen object on or off when the event plays. The object is
 * found by stored name or global-context argument, and a parent can be given whose descendants are
 * searched by that name. Reload keeps both stored names in step with the assigned objects, and
 * Start resolves the listener object by name before play.
 */
using UnityEngine;

public class AudioListenerEvent : GameEvent
{
    public bool muteEvent;
    public GameObject audiolistenerObject;
    public string audiolistenerObjectName;
    public AudioListenerEvent.argsEnum audiolistenerObjectArgument;
    public GameObject parentObj;
    public string parentObjName;
    public AudioListenerEvent.argsEnum parentArgument;
    public bool enableAudioListener;

    public AudioListenerEvent()
    {
    }

    public override void Reload()
    {
        if (this.audiolistenerObject && this.audiolistenerObject.name != this.audiolistenerObjectName)
            this.audiolistenerObjectName = this.audiolistenerObject.name;
        // Only refreshes the parent name when a parent is assigned and its name has changed.
        if (!this.parentObj || this.parentObj.name == this.parentObjName)
            return;
        this.parentObjName = this.parentObj.name;
    }

    public void Start()
    {
        if (this.muteEvent || this.audiolistenerObjectName == null)
            return;
        this.audiolistenerObject = GameObject.Find(this.audiolistenerObjectName);
    }

    public override void Play()
    {
        if (!this.muteEvent)
        {
            // The stored name is only used when no argument is bound. A bound argument replaces it
            // just below.
            if (!this.audiolistenerObject && GameObject.Find(this.audiolistenerObjectName) != null && this.audiolistenerObjectArgument.ToString().Equals("None"))
                this.audiolistenerObject = GameObject.Find(this.audiolistenerObjectName);
            if (!this.audiolistenerObjectArgument.ToString().Equals("None"))
            {
                this.audiolistenerObjectName = (string)PosScript.GlobalContext.Get<string>(this.audiolistenerObjectArgument.ToString());
                this.audiolistenerObject = GameObject.Find(this.audiolistenerObjectName);
            }
            // The parent follows the same rule: a stored name with no argument, or the
            // global-context value under the argument's name.
            if (!this.parentObj && GameObject.Find(this.parentObjName) != null && this.parentArgument.ToString().Equals("None"))
                this.parentObj = GameObject.Find(this.parentObjName);
            if (!this.parentArgument.ToString().Equals("None"))
            {
                this.parentObjName = (string)PosScript.GlobalContext.Get<string>(this.parentArgument.ToString());
                this.parentObj = GameObject.Find(this.parentObjName);
            }
            if (this.parentObj)
            {
                // GetComponentsInChildren includes the parent itself. When names repeat, the last
                // match in hierarchy order wins and replaces any object found above.
                foreach (Transform component in this.parentObj.transform.GetComponentsInChildren<Transform>())
                {
                    if (component.name == this.audiolistenerObjectName)
                        this.audiolistenerObject = component.gameObject;
                }
            }
            // Assumes the target has an AudioListener component. With no target found, nothing
            // changes.
            if (this.audiolistenerObject)
            {
                if (this.enableAudioListener)
                    this.audiolistenerObject.GetComponent<AudioListener>().enabled = true;
                else
                    this.audiolistenerObject.GetComponent<AudioListener>().enabled = false;
            }
        }
        base.Play();
    }

    public override void Stop()
    {
        base.Stop();
    }

    /// <summary>
    /// Value names are global-context keys. None means the stored object name is used.
    /// </summary>
    public enum argsEnum
    {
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
        EventArg15,
    }
}
