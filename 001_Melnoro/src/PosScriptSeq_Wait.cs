/*
 * Waits a given game time and then raises Triggered, unless a matching cancel trigger arrives
 * first. Wait converts the inputs to seconds and hands a NodeWaiter to a PosWaiter. The NodeWaiter
 * receives its WaitAction through Init and is polled through CheckTime and CheckTrigger. With
 * SetBusy, Init raises the busy-sequence and GUI-off counters, and both the trigger and cancel
 * paths lower them again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NodePath("Interfaces/Sequence")]
[FriendlyName("Wait")]
public class PosScriptSeq_Wait : PosScriptLogic
{
    public event EventHandler Triggered;

    public void Wait(int Minutes, int Seconds, int Millisecs, bool SetBusy, string cancelTrigger)
    {
    	// calculate the game time frame to trigger out
    	float goalTime = 60 * Minutes + Seconds + (float)Millisecs / 1000f;
    	
    	// Triggered is passed by value, so only handlers subscribed at this moment are invoked
    	// when the wait ends.
    	PosWaiter waiter = new PosWaiter( new NodeWaiter(this, Triggered, goalTime, SetBusy, cancelTrigger) );
    	waiter.Wait();
    }


	internal class NodeWaiter : INodeWaiter
	{
		
		private WaitAction waitAction;
		
		private PosScriptLogic logicNode;
		private EventHandler eventHandler;
		
		private float 	goalTime;
		private bool    setBusy;
		private string	cancelTrigger;
		
		
		public NodeWaiter(PosScriptLogic logicNode, EventHandler eventHandler, float goalTime, bool setBusy, string cancelTrigger)
		{
			this.logicNode 		= logicNode;
			this.eventHandler 	= eventHandler;
			this.goalTime	   	= goalTime;
			this.setBusy		= setBusy;
			this.cancelTrigger 	= cancelTrigger;
		}


		
		/* 
		 *  INodeWaiter implementation:
		 */
		
		public void Init(WaitAction waitAction)
		{
			this.waitAction = waitAction;
            
            if ( setBusy )
            {
                PosGuiLayers.IncrementBusySequenceCounter();
                PosGuiLayers.IncrementGUIOffCounter();
            }
		}
		
		public bool CheckTime(float totalTime)
		{
			// A goal of 0 fires on the first check, since the comparison is >=.
			if (totalTime >= goalTime)
			{
				Trigger();
				return true;
			}
			return false;
		}
		
		public bool CheckOnUpdate()
		{
			return false;
		}
		
		public bool CheckTrigger(string trigger)
		{
			if (trigger == cancelTrigger)
			{
				Cancel();
				return true;
			}
			return false;
		}
		
		
		
		
		private void Trigger()
		{
            // Lowers the same two counters Init raised, so a busy wait leaves them as it found
            // them.
            if ( setBusy )
            {
                PosGuiLayers.DecrementBusySequenceCounter();
                PosGuiLayers.DecrementGUIOffCounter();
            }

			if (eventHandler != null)
			{
				eventHandler(logicNode, null);
			}
			
			waitAction.Remove();
		}

		private void Cancel()
		{
			// Cancel removes the wait without firing the event, and releases the counters raised
			// in Init.
			if ( setBusy )
			{
				PosGuiLayers.DecrementBusySequenceCounter();
				PosGuiLayers.DecrementGUIOffCounter();
			}
			waitAction.Remove();
		}
		
	}
}
