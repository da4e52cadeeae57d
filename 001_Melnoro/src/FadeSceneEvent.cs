/*
 * Sequencer event that asks the interface manager's screen fader to fade the whole view in or out,
 * with a colour and a duration in seconds.
 */
using UnityEngine;
using Melnoro.LogicManager;

/////// For Using Event Sequencer ///////
/////// Use This Event To Fade The Sceen In And Out ///////
public class FadeSceneEvent : GameEvent 
{
    public bool muteEvent;

    public bool fadeSceneIn;
    public bool fadeSceneOut;

    public float fadeOutTime = 5.0f;
    public float fadeInTime = 5.0f;
    public Color fadeColor = Color.black;

	public override void Play()
    {
        if (!muteEvent)
        {
            StartFade(fadeOutTime, fadeInTime, fadeColor, fadeSceneIn, fadeSceneOut);
		}

        // Runs even when muted, so the base clock starts.
        base.Play();
    }

    public override void UpdateState()
    {
    }

    public void StartFade(float fadeOutTime, float fadeInTime, Color theFadeColor, bool fadeSceneIn, bool fadeSceneOut)
    {
        fadeColor = theFadeColor;

         Melnoro.Ui.IInterfaceManager manager = LogicManager.InterfaceManager;
        // fadeSceneIn wins when both flags are set; with neither flag, or with no interface
        // manager, nothing happens.
        if (manager != null && fadeSceneIn)
        {
            manager.ScreenFader.FadeIn(fadeColor, fadeInTime);
        }
        else if (manager != null && fadeSceneOut)
        {
            manager.ScreenFader.FadeOut(fadeColor, fadeOutTime);
        }
    }

    public override void Stop()
    {
        base.Stop();
    }
}
