using System;
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using Melnoro.Gameplay;

/// <summary>
/// Script node that hands three objects and an optional callback to the cognition bar as its
/// projection action.
/// </summary>
[NodePath("Interfaces/Cognition/Projection")]
[FriendlyName("Set Projection Action")]
public class EvdaZoCognition_SetProjection : PosScriptLogic
{
    public event EventHandler Triggered;

    /// <summary>
    /// If the interface manager is not an IRueInterfaceManager, this logs a warning and leaves the
    /// bar unchanged.
    /// </summary>
    public void In(GameObject gameObject1, GameObject gameObject2, GameObject gameObject3)
    {
        IRueInterfaceManager interfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfaceManager == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        // Null when nothing subscribes to Triggered at this moment, so the bar gets no callback at
        // all.
        IAction action = null;
        if (Triggered != null)
        {
            // The delegate is captured now. Handlers added to Triggered after In runs are not seen
            // by this action.
            action = new Action(this, Triggered);
        }

        interfaceManager.CognitionBar.SetProjectionAction(gameObject1, gameObject2, gameObject3, action);
    }

    /// <summary>
    /// Adapter that lets the cognition bar raise this node's event through IAction. Name and
    /// ScriptName are never set here.
    /// </summary>
    internal class Action : IAction
    {
        protected EvdaZoCognition_SetProjection parent;
        private EventHandler eventHandler;

        public Action(EvdaZoCognition_SetProjection parent, EventHandler eventHandler)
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
