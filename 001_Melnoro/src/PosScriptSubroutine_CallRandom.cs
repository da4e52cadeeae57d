/*
 * Calls one subroutine picked at random from names built as the base name, an underscore and an
 * index. It raises After when the returned action is triggered.
 */
using System;
using UnityEngine;
using Melnoro;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Gameplay;

[NodePath("Interfaces/Subroutine")]
[FriendlyName("Call Random Subroutine", "Calls a random subroutine of the form: Basename_0")]
public class PosScriptSubroutine_CallRandom : PosScriptLogic
{
    public event EventHandler After;

    public void In([FriendlyName("Base Name")]		string      subroutineBaseName,
				   [FriendlyName("Total Choices")]	int			total )
    {
        if ((subroutineBaseName != null) && (subroutineBaseName.Length > 0))
        {
            IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
            if (interfaceManager == null)
            {
                Debug.LogWarning("Failed to call subroutine. Can't obtain the interface manager.");
            }
            else
            {
            	// The int overload of Random.Range excludes its upper bound, so base "Greet" with
            	// total 3 gives "Greet_0", "Greet_1" or "Greet_2".
            	string subroutineName = subroutineBaseName + "_" + UnityEngine.Random.Range(0, total);
                interfaceManager.CallSubroutine(subroutineName, new ReturnAction(this, subroutineName));
            }
        }
    }

    /// <summary>
    /// Same role as in the plain call node: Name and ScriptName hold the chosen full name, and
    /// Trigger raises the parent's After if it has subscribers.
    /// </summary>
    class ReturnAction : IAction
    {
        protected PosScriptSubroutine_CallRandom parent;

        public ReturnAction(PosScriptSubroutine_CallRandom parent, string name)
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
