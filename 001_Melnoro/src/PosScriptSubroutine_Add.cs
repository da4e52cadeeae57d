/*
 * Registers a named subroutine with the interface manager. When that subroutine is later
 * triggered, the registered action raises this node's Triggered event.
 */
using System;
using UnityEngine;
using Melnoro;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Gameplay;

[NodePath("Interfaces/Subroutine")]
[FriendlyName("Add Subroutine")]
public class PosScriptSubroutine_Add : PosScriptLogic
{
    public event EventHandler Triggered;

    public void In([FriendlyName("Subroutine Name")] string subroutineName)
    {
        // A null or empty name is ignored without a warning, while a missing interface manager
        // logs one.
        if ((subroutineName != null) && (subroutineName.Length > 0))
        {
            IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
            if (interfaceManager == null)
            {
                Debug.LogWarning("Failed to add subroutine. Can't obtain the interface manager.");
            }
            else
            {
                IAction action = new Subroutine(this, subroutineName);
                interfaceManager.AddSubroutine(subroutineName, action);
            }
        }
    }

    /// <summary>
    /// Action stored under the subroutine name, with ScriptName returning that same name. Trigger
    /// reads parent.Triggered at call time, so only current subscribers run.
    /// </summary>
    class Subroutine : IAction
    {
        protected PosScriptSubroutine_Add parent;

        public Subroutine(PosScriptSubroutine_Add parent, string name)
        {
            this.parent = parent;
            Name = name;
        }

        public string Name
        {
            get;
            protected set;
        }

        public string ScriptName
        {
            get
            {
                return Name;
            }
        }
        
        public void Trigger()
        {
            if (parent.Triggered != null)
            {
                parent.Triggered(parent, null);
            }
        }
    }
}
