/*
 * Timed game event lasting one second. On Play it disables the cognition bar when the interface
 * manager is the Rue one, then runs base Play.
 */
using System;
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;

public class ExitCognitionEvent : GameEvent
{
	//Start is called before start of  mission
	public void Start ()
	{
		duration = new System.TimeSpan (0, 0, 1);
	}

    public override void Play()
    {
        IRueInterfaceManager interfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfaceManager != null)
        {
            interfaceManager.CognitionBar.Disable();
        }

        base.Play();
    }
}
