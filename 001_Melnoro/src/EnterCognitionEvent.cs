/*
 * Timed game event lasting one second, set in Start. On Play it enables the cognition bar in
 * defaultCognitionMode with the noCancel flag when the interface manager is the Rue one, and it
 * runs base Play either way.
 */
using System;
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;

public class EnterCognitionEvent : GameEvent
{
    public bool noCancel;
    public CognitionMode defaultCognitionMode = CognitionMode.NoPowerSelected;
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
            interfaceManager.CognitionBar.Enable(defaultCognitionMode, noCancel);
        }

        base.Play();
    }
}
