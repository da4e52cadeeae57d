/*
 * Attaches Look and Hand actions for one inventory item to the inventory window. An action object
 * is built only for an event that has subscribers when In runs; otherwise null is passed in its
 * place. Each action, once triggered by the window, raises the matching event on this node, with
 * the node as sender.
 */
using System;
using UnityEngine;
using Melnoro;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;

[NodePath("Interfaces/Inventory")]
[FriendlyName("Set Inv Item Actions")]
public class PosScriptInv_SetItemActions : PosScriptLogic
{
    public event EventHandler Look;

    public event EventHandler Hand;

    public void In([FriendlyName("Item")] InventoryItem item)
    {
        if (item != null)
        {
            IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
            if (interfaceManager != null)
            {
                // Example: with only Look subscribed, SetItemActions receives a LookAction named
                // after the item and null for the hand action.
                IAction lookAction = null;
                if (Look != null)
                {
                    lookAction = new LookAction(this, item.Name);
                }

                IAction handAction = null;
                if (Hand != null)
                {
                    handAction = new HandAction(this, item.Name);
                }

                interfaceManager.InventoryWindow.SetItemActions(item, lookAction, handAction);
            }
        }
    }

    /// <summary>
    /// Reads parent.Look at trigger time, so if every Look subscriber was removed after In, Trigger
    /// raises nothing.
    /// </summary>
    class LookAction : IAction
    {
        protected PosScriptInv_SetItemActions parent;

        public LookAction(PosScriptInv_SetItemActions parent, string name)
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
            if (parent.Look != null)
            {
                parent.Look(parent, null);
            }
        }
    }

    /// <summary>
    /// Same shape as LookAction, but raises the parent's Hand event.
    /// </summary>
    class HandAction : IAction
    {
        protected PosScriptInv_SetItemActions parent;

        public HandAction(PosScriptInv_SetItemActions parent, string name)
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
            if (parent.Hand != null)
            {
                parent.Hand(parent, null);
            }
        }
    }
}
