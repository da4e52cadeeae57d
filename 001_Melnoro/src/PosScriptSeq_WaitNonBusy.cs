/*
 * Waits until PosGuiLayers.IsBusy is false, then raises Triggered; the wait ends silently if the
 * cancel trigger arrives first. Its NodeWaiter ignores time and reacts only to update polling and
 * triggers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NodePath("Interfaces/Sequence")]
[FriendlyName("Wait For Non Busy")]
public class PosScriptSeq_WaitNonBusy : PosScriptLogic
{
    public event EventHandler Triggered;

    public void Wait(string cancelTrigger)
    {

    	// Triggered is copied when Wait is called, so handlers added afterwards are not invoked
    	// for this wait.
    	PosWaiter waiter = new PosWaiter( new NodeWaiter(this, Triggered, cancelTrigger) );
    	waiter.Wait();
    }


	internal class NodeWaiter : INodeWaiter
	{
		
		private WaitAction waitAction;
		
		private PosScriptLogic logicNode;
		private EventHandler eventHandler;
		
		private string	cancelTrigger;
		
		
		public NodeWaiter(PosScriptLogic logicNode, EventHandler eventHandler, string cancelTrigger)
		{
			this.logicNode 		= logicNode;
			this.eventHandler 	= eventHandler;
			this.cancelTrigger 	= cancelTrigger;
		}


		
		/* 
		 *  INodeWaiter implementation:
		 */
		
		public void Init(WaitAction waitAction)
		{
			this.waitAction = waitAction;
		}
		
		public bool CheckTime(float totalTime)
		{
			return false;
		}
		
		public bool CheckOnUpdate()
		{
            // If the layers are not busy at the first update check, the event fires then.
            if (!PosGuiLayers.IsBusy)
			{
				Trigger();
				return true;
			}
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
			if (eventHandler != null)
			{
				eventHandler(logicNode, null);
			}
			
			waitAction.Remove();
		}

		private void Cancel()
		{
			// Cancelling only removes the wait action; no event is raised and no counters are
			// touched.
			waitAction.Remove();
		}
		
	}
}
