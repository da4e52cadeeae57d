/*
 * Waits for one of two named triggers. actTrigger raises Triggered and cancelTrigger raises
 * Cancelled, and either one ends the wait by removing its WaitAction. Time and update checks
 * always return false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NodePath("Interfaces/Sequence")]
[FriendlyName("Wait For Trigger")]
public class PosScriptSeq_WaitTrigger : PosScriptLogic
{
    public event EventHandler Triggered;

    public event EventHandler Cancelled;

    public void Wait(string actTrigger, string cancelTrigger)
    {

    	// Both events are passed as their current delegate values, so subscribers added after this
    	// call do not receive them.
    	PosWaiter waiter = new PosWaiter( new NodeWaiter(this, Triggered, Cancelled, actTrigger, cancelTrigger) );
    	waiter.Wait();
    }


	internal class NodeWaiter : INodeWaiter
	{
		
		private WaitAction waitAction;
		
		private PosScriptLogic logicNode;
		private EventHandler actHandler;
		private EventHandler cancelHandler;
		
		private string	actTrigger;
		private string	cancelTrigger;
		
		
		public NodeWaiter(PosScriptLogic logicNode, EventHandler actHandler, EventHandler cancelHandler, string actTrigger, string cancelTrigger)
		{
			this.logicNode 		= logicNode;
			this.actHandler 	= actHandler;
			this.cancelHandler 	= cancelHandler;
			this.actTrigger	   	= actTrigger;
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
			return false;
		}
		
		public bool CheckTrigger(string trigger)
		{
			// The act trigger is tested first, so if both names are the same string, a matching
			// trigger raises Triggered and never Cancelled.
			if (trigger == actTrigger)
			{
				Act();
				return true;
			}
			if (trigger == cancelTrigger)
			{
				Cancel();
				return true;
			}
			return false;
		}
		
		
		
		
		private void Act()
		{
			if (actHandler != null)
			{
				actHandler(logicNode, null);
			}
			
			// Remove is called only after the handler has returned.
			waitAction.Remove();
		}

		private void Cancel()
		{
			if (cancelHandler != null)
			{
				cancelHandler(logicNode, null);
			}

			waitAction.Remove();
		}
		
	}
}
