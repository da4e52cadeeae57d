using System;
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using Melnoro.Gameplay;

/// <summary>
/// Installs the synergy action the bar uses when no tagged action applies.
/// </summary>
[NodePath("Interfaces/Cognition/Synergy")]
[FriendlyName("Set Default Synergy Action")]
public class EvdaZoCognition_Synergy_SetDefaultAction : PosScriptLogic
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

        // A new Action replaces the registration on each In call. Triggering goes through the live
        // Triggered event of this node.
        interfaceManager.CognitionBar.SetDefaultSynergyAction(new Action(this));
    }

    /// <summary>
    /// Reads parent.Triggered at trigger time, unlike the delegate-capturing Action in the
    /// projection and regression nodes.
    /// </summary>
    internal class Action : IAction
    {
        protected EvdaZoCognition_Synergy_SetDefaultAction parent;

        public Action(EvdaZoCognition_Synergy_SetDefaultAction parent)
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
