using System;
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using Melnoro.Gameplay;

/// <summary>
/// Script node that registers triggered, error and finished callbacks for the regression of one
/// object.
/// </summary>
[NodePath("Interfaces/Cognition/Regression")]
[FriendlyName("Set Regression Actions")]
public class EvdaZoCognition_SetRegression : PosScriptLogic
{
    public event EventHandler Triggered;
    public event EventHandler Error;
    public event EventHandler Finished;

    public void In(GameObject gameObject)
    {
        IRueInterfaceManager interfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfaceManager == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        // All three actions are always created, even for events with no subscribers. Those actions
        // just do nothing when triggered.
        IAction triggeredAction = new Action(this, Triggered);
        // Each action copies the event's delegate as it stands now, so handlers subscribed later
        // are not invoked.
        IAction errorAction = new Action(this, Error);
        IAction finishedAction = new Action(this, Finished);

        interfaceManager.CognitionBar.SetRegressionActions(gameObject, triggeredAction, errorAction, finishedAction);

    }

    /// <summary>
    /// Wraps one captured delegate. Trigger passes the node as the sender and null as the event
    /// args.
    /// </summary>
    internal class Action : IAction
    {
        protected EvdaZoCognition_SetRegression parent;
        private EventHandler eventHandler;

        public Action(EvdaZoCognition_SetRegression parent, EventHandler eventHandler)
        {
            this.parent = parent;
            this.eventHandler = eventHandler;
        }

        /// <summary>
        /// The name of the Action if already defined or will be a valid property at trigger time.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// The name of the Script if already defined or will be a valid property at trigger time.
        /// </summary>
        public string ScriptName { get; protected set; }

        /// <summary>
        /// Trigger the invocation of the Action.
        /// </summary>
        public void Trigger()
        {
            if (eventHandler != null)
            {
                eventHandler(parent, null);
            }
        }
    }
}
