/*
 * Raises graph events from a clickable object's hooks. HoverOn fires when the pointer enters,
 * HoverOff when it exits, and Out on click. Each event is raised only when it has subscribers,
 * with this component as sender and null arguments.
 */
using System;
using UnityEngine;

[NodePath("Events")]
[NodeBindAsComponent]
[FriendlyName("Mouse Hovering", "Fires the appropriate event when the user is hovering over a GameObject.")]
public class PosScriptEvent_HoverGameObject : PosClickableObject, PosScriptEvent
{
    public event EventHandler HoverOff;

    public event EventHandler HoverOn;

    public event EventHandler Out;

    protected override void ParseIsAvailableCheck(bool isAvailable)
    {
    }

    protected override void ClickAction()
    {
        if (this.Out != null)
        {
            this.Out(this, null);
        }
    }

    protected override void Entered()
    {
        // The base class's enter handling runs first, before subscribers see HoverOn.
        base.Entered();
        if (this.HoverOn != null)
        {
            this.HoverOn(this, null);
        }
    }

    public override void Exited()
    {
        base.Exited();
        if (this.HoverOff != null)
        {
            this.HoverOff(this, null);
        }
    }
}
