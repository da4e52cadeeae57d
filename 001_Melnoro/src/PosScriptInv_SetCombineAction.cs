/*
 * Registers a combine rule with the inventory window: item1 with item2 yields newItem, and
 * keepItems is passed along. The registered CombineAction raises this node's Combine event when
 * the window triggers it.
 */
using System;
using UnityEngine;
using Melnoro;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;

[NodePath("Interfaces/Inventory")]
[FriendlyName("Set Combine Action")]
public class PosScriptInv_SetCombineAction : PosScriptLogic
{
    public event EventHandler Combine;

    public void In([FriendlyName("Old Item 1")] InventoryItem item1, [FriendlyName("Old Item 2")] InventoryItem item2, [FriendlyName("New Item")] InventoryItem newItem, [FriendlyName("Keep Items")] bool keepItems)
    {
        // All three items must be non-null and an interface manager must exist. Otherwise nothing
        // is registered and no warning is logged.
        if ((item1 != null) && (item2 != null) && (newItem != null))
        {
            IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
            if (interfaceManager != null)
            {
                IAction action = new CombineAction(this, newItem.Name);
                interfaceManager.InventoryWindow.SetCombineAction(item1, item2, newItem, action, keepItems);
            }
        }
    }

    /// <summary>
    /// Action handed to the inventory window and named after the new item. Trigger reads
    /// parent.Combine only when called, so only subscribers present then receive the event.
    /// </summary>
    class CombineAction : IAction
    {
        protected PosScriptInv_SetCombineAction parent;

        public CombineAction(PosScriptInv_SetCombineAction parent, string name)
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
            if (parent.Combine != null)
            {
                parent.Combine(parent, null);
            }
        }
    }
}
