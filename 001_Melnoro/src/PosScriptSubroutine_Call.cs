/*
 * Calls a subroutine by name through the interface manager and supplies a ReturnAction that raises
 * After when the manager triggers it.
 */
using System;
using UnityEngine;
using Melnoro;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Gameplay;

[NodePath("Interfaces/Subroutine")]
[FriendlyName("Call Subroutine")]
public class PosScriptSubroutine_Call : PosScriptLogic
{
    public event EventHandler After;

    public void In([FriendlyName("Subroutine Name")] string subroutineName)
    {
        // A null or empty name does nothing, and After is never raised for it.
        if ((subroutineName != null) && (subroutineName.Length > 0))
        {
            IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
            if (interfaceManager == null)
            {
                Debug.LogWarning("Failed to call subroutine. Can't obtain the interface manager.");
            }
            else
            {
                interfaceManager.CallSubroutine(subroutineName, new ReturnAction(this, subroutineName));
            }
        }
    }

    /// <summary>
    /// Carries the subroutine name as both Name and ScriptName. Its Trigger raises the parent's
    /// After event if it has subscribers at that moment.
    /// </summary>
    class ReturnAction : IAction
    {
        protected PosScriptSubroutine_Call parent;

        public ReturnAction(PosScriptSubroutine_Call parent, string name)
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
            if (parent.After != null)
            {
                parent.After(parent, null);
            }
        }
    }
}
