using System;
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using Melnoro.Gameplay;

/// <summary>
/// Installs the callback the bar raises on a synergy error.
/// </summary>
[NodePath("Interfaces/Cognition/Synergy")]
[FriendlyName("Set Synergy Error Action")]
public class EvdaZoCognition_Synergy_SetErrorAction : PosScriptLogic
{
    public event EventHandler Triggered;

    public void In()
    {
        IRueInterfaceManager interfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfaceManager == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        // The event is resolved when the action fires, so subscribers may be attached after this
        // call.
        interfaceManager.CognitionBar.SetSynergyErrorAction(new Action(this));
    }

    /// <summary>
    /// Raises the parent's Triggered with the parent as the sender and null args.
    /// </summary>
    internal class Action : IAction
    {
        protected EvdaZoCognition_Synergy_SetErrorAction parent;

        public Action(EvdaZoCognition_Synergy_SetErrorAction parent)
        {
            this.parent = parent;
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
            if (parent.Triggered != null)
            {
                parent.Triggered(parent, null);
            }
        }
    }
}
