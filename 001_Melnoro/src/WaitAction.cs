/*
 * Drives an INodeWaiter each frame: after Init, Update adds unpaused frame time and asks the
 * waiter whether its time or per-frame check is done, and CheckTrigger forwards named triggers;
 * any true answer stops all further checks.
 */
using UnityEngine;


public class WaitAction : MonoBehaviour 
{
    private INodeWaiter nodeWaiter;

    private bool timerActive;

    private float totalTime;

    public void Init(INodeWaiter nodeWaiter)
    {
        this.nodeWaiter = nodeWaiter;
        nodeWaiter.Init(this);
        this.timerActive = true;
    }

    /// <summary>
    /// Only destroys this object; the waiter receives this component in Init, so it or other code
    /// must call this.
    /// </summary>
    public void Remove()
    {
        GameObject.Destroy(gameObject);
    }

    public void Update()
    {
        if (timerActive)
        {
            // Time accumulates only while unpaused, but CheckOnUpdate below still runs during a
            // pause.
            if (PosGuiLayers.IsNotPaused())
            {
                this.totalTime = this.totalTime + Time.deltaTime;
                if (this.nodeWaiter.CheckTime(this.totalTime))
                {
                    this.timerActive = false;
                }
            }
            if (this.nodeWaiter.CheckOnUpdate())
            {
                this.timerActive = false;
            }
        }
    }

    public void CheckTrigger(string trigger)
    {
        if (this.timerActive)
        {
            if (this.nodeWaiter.CheckTrigger(trigger))
            {
                this.timerActive = false;
            }
        }
    }
}
