using System;
using UnityEngine;

[ExecuteInEditMode]
/////// For Using Event Sequencer ///////
/////// Base Event Class, Other Events Inherent From This Class ///////
public class GameEvent : MonoBehaviour
{
    protected bool isPlaying = false;
    protected bool isPaused = false;
    protected DateTime startTime;
    protected TimeSpan time;
    public TimeSpan duration;
    protected GameObject originalAsset;

    private Sequence parent;
    public TimeSpan CurrentTime { get { return time; } }

    public virtual void Reload()
    {
    }

    public void SetParent(Sequence parent)
    {
        this.parent = parent;
    }

    /// <summary>
    /// Without a parent nothing changes, so the event never plays and Update never reads
    /// parent.SystemTime.
    /// </summary>
    public virtual void Play()
    {
        if (parent != null)
        {
            if (isPaused)
            {
                // Resuming shifts the start back by the elapsed time: paused at 3 s and resumed at
                // a system time of 10 s gives a start of 7 s, so time continues from 3 s.
                startTime = parent.SystemTime - time;
                isPaused = false;
            }
            else startTime = parent.SystemTime;

            isPlaying = true;
        }
    }

    public virtual void Pause()
    {
        isPlaying = false;
        isPaused = true;
    }

    public virtual void Stop()
    {
        isPlaying = false;
    }

    public virtual void Rewind()
    {
        isPlaying = false;
        isPaused = false;
    }

    // Force the current state to update for the current time
    public virtual void UpdateState()
    {
    }

    /// <summary>
    /// Sets time directly; a playing event's clock goes on from there.
    /// </summary>
    public void Scrub(TimeSpan time)
    {
        this.time = time;
        if (isPlaying)
        {
            startTime = parent.SystemTime - time;
        }
        UpdateState();
    }

    void Update()
    {
        if (isPlaying)
        {
            time = (parent.SystemTime - startTime);
            UpdateState();
        }
    }

}
