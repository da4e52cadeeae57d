/*
 * Fades the FadeMultiplier of a VolumeSetter on a named object in or out, with coroutines that
 * step every 0.2 seconds. The target comes from the stored name or from a global-context argument,
 * and an instant option zeroes the multiplier at once. Both fades are 5 steps per second, so each
 * step size is the target change divided by 5 times the fade time.
 */
using System.Collections;
using UnityEngine;

public class AudioFadeEvent : GameEvent
{
    public bool muteEvent;
    public GameObject audioObject;
    public string audioObjectName;
    /// <summary>
    /// Not None means Play replaces audioObjectName with the global-context value stored under this
    /// argument's name.
    /// </summary>
    public AudioFadeEvent.argsEnum audioObjectArgument;
    public bool fadeIn;
    public bool fadeOut;
    /// <summary>
    /// The multiplier fade-in ends at this value when useCustomEndVolume is set, and at 1
    /// otherwise.
    /// </summary>
    public float customEndVolume = 1f;
    public bool useCustomEndVolume;
    public float customFadeTime = 1f;
    public bool useCustomFadeTime;
    public bool fadeOutInstant;
    private float tempEndVolume;
    /// <summary>
    /// Multiplier change per 0.2 s step. Each fade sets it when it starts.
    /// </summary>
    private float fadeIncrement = 0.1f;
    private float currentVolume = 1f;

    public AudioFadeEvent()
    {
    }

    public override void Reload()
    {
        if (this.audioObject && this.audioObject.name != this.audioObjectName)
            this.audioObjectName = this.audioObject.name;
    }

    public void Start()
    {
        if (this.muteEvent || this.audioObjectName == null)
            return;
        this.audioObject = GameObject.Find(this.audioObjectName);
    }

    public override void Play()
    {
        if (!this.muteEvent)
        {
            if (!this.audioObject && GameObject.Find(this.audioObjectName) != null)
                this.audioObject = GameObject.Find(this.audioObjectName);
            // The argument lookup runs after the name lookup, so a bound argument always decides
            // the target.
            if (!this.audioObjectArgument.ToString().Equals("None"))
            {
                this.audioObjectName = (string)PosScript.GlobalContext.Get<string>(this.audioObjectArgument.ToString());
                this.audioObject = GameObject.Find(this.audioObjectName);
            }
            if (this.audioObject)
            {
                // An instant fade-out skips both coroutines. Otherwise fadeIn and fadeOut are
                // independent, and setting both starts two coroutines on the same multiplier.
                if (this.audioObject != null && this.audioObject.GetComponent<VolumeSetter>() != null && this.fadeOutInstant)
                    this.audioObject.GetComponent<VolumeSetter>().FadeMultiplier = 0.0f;
                else
                {
                    if (this.fadeIn)
                        this.StartCoroutine(this.FadeInAudio());
                    if (this.fadeOut)
                        this.StartCoroutine(this.FadeOutAudio());
                }
            }
        }
        base.Play();
    }

    /// <summary>
    /// Drops the multiplier to 0 and raises it step by step, clamped to 0–1, until it reaches the
    /// end volume.
    /// </summary>
    private IEnumerator FadeInAudio()
    {
        if (this.audioObject == null || this.audioObject.GetComponent<VolumeSetter>() == null)
            yield break;
        this.currentVolume = this.audioObject.GetComponent<VolumeSetter>().FadeMultiplier;
        this.audioObject.GetComponent<VolumeSetter>().FadeMultiplier = 0.0f;
        if (this.useCustomEndVolume)
            this.tempEndVolume = this.customEndVolume;
        else
            this.tempEndVolume = 1f;
        if (this.useCustomFadeTime)
            this.fadeIncrement = this.tempEndVolume / (5f * this.customFadeTime);
        else
            this.fadeIncrement = 0.1f;
        Debug.Log("Fading In Audio");
        while (this.audioObject.GetComponent<VolumeSetter>().FadeMultiplier < this.tempEndVolume)
        {
            this.audioObject.GetComponent<VolumeSetter>().FadeMultiplier = Mathf.Clamp01(this.audioObject.GetComponent<VolumeSetter>().FadeMultiplier + this.fadeIncrement);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Lowers the multiplier from its current value to 0. If it is already 0, the loop never runs.
    /// </summary>
    private IEnumerator FadeOutAudio()
    {
        if (this.audioObject == null || this.audioObject.GetComponent<VolumeSetter>() == null)
            yield break;
        this.currentVolume = this.audioObject.GetComponent<VolumeSetter>().FadeMultiplier;
        if (this.useCustomFadeTime)
            this.fadeIncrement = this.currentVolume / (5f * this.customFadeTime);
        else
            this.fadeIncrement = 0.1f;
        Debug.Log("Fading Out Audio");
        while (this.audioObject.GetComponent<VolumeSetter>().FadeMultiplier > 0.0f)
        {
            this.audioObject.GetComponent<VolumeSetter>().FadeMultiplier = Mathf.Clamp01(this.audioObject.GetComponent<VolumeSetter>().FadeMultiplier - this.fadeIncrement);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Each value's name ("EventArg1" and so on) is the global-context key. None means the stored
    /// name is used.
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
