using System;
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using Melnoro.Gameplay;

/// <summary>
/// Registers a tagged synergy action that fires once the bar's required total is reached for that
/// tag.
/// </summary>
[NodePath("Interfaces/Cognition/Synergy")]
[FriendlyName("Set Synergy Action")]
public class EvdaZoCognition_Synergy_SetAction : PosScriptLogic
{
    public event EventHandler Triggered;

    public void In([FriendlyName("Required Total")] int RequiredTotal, [FriendlyName("Synergy Tag")] string Tag)
    {
        IRueInterfaceManager interfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfaceManager == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            return;
        }

        // The action reads parent.Triggered when it fires, so handlers added after In still run.
        interfaceManager.CognitionBar.SetSynergyAction(Tag, RequiredTotal, new Action(this));
    }

    /// <summary>
    /// Holds only the parent node. The event is looked up again on every Trigger.
    /// </summary>
    internal class Action : IAction
    {
        protected EvdaZoCognition_Synergy_SetAction parent;

        public Action(EvdaZoCognition_Synergy_SetAction parent)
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
            // When there are no subscribers at trigger time, nothing happens.
            if (parent.Triggered != null)
            {
                parent.Triggered(parent, null);
            }
        }
    }
}
