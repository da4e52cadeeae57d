/*
 * Tracks a named item's ownership status and two orderings kept in static counters shared by all
 * items: GlobalIndex hands out an increasing Index whenever an item becomes owned, and
 * GlobalSelectedIndex hands out an increasing SelectedIndex on each selection. The typed
 * constructor, Clone and Restore keep stored indices and raise GlobalSelectedIndex to at least the
 * stored selection, so later selections come after restored ones.
 */
using System;
using UnityEngine;

namespace Melnoro.Gameplay
{
    [Serializable]
    public class InventoryItem : ICloneable
    {
        public InventoryItem()
        {
            Name = "Blank Object";
            Status = InventoryItemStatus.NotOwned;
            Index = -1;
            SelectedIndex = -1;
        }

        public InventoryItem(string name)
        {
            Name = name;
            Status = InventoryItemStatus.NotOwned;
            Index = -1;
            SelectedIndex = -1;
        }

        /// <summary>
        /// Explicit indices are kept; only an owned item with Index -1 draws a new one, and a
        /// stored Index does not raise GlobalIndex.
        /// </summary>
        public InventoryItem(string name, InventoryItemStatus status, int index, int selectedIndex)
        {
            Name = name;
            Status = status;
            Index = index;
            SelectedIndex = selectedIndex;
            GlobalSelectedIndex = Mathf.Max(GlobalSelectedIndex, SelectedIndex);

            if (Index == -1 && Status == InventoryItemStatus.Own)
                Index = ++GlobalIndex;
        }

        /// <summary>
        /// Enum.Parse matches status names case-sensitively and throws on unknown text, Int32.Parse
        /// throws on non-numeric indices, and an empty string means -1.
        /// </summary>
        public InventoryItem(string name, string status, string index, string selectedIndex)
        {
            Name = name;

            // convert the status
            Status = (InventoryItemStatus)Enum.Parse(typeof(InventoryItemStatus), status);

            // convert the index
            if (index == String.Empty)
                Index = -1;
            else
                Index = Int32.Parse(index);

            if (selectedIndex == String.Empty)
                SelectedIndex = -1;
            else
            {
                SelectedIndex = Int32.Parse(selectedIndex);
                // For example, with GlobalSelectedIndex at -1, loading selectedIndex 5 raises it
                // to 5, so the next SelectItem yields 6.
                GlobalSelectedIndex = Mathf.Max(GlobalSelectedIndex, SelectedIndex);
            }

            if (Index == -1 && Status == InventoryItemStatus.Own)
                Index = ++GlobalIndex;
        }

        /// <summary>
        /// Starting at -1 means the first item to become owned gets Index 0.
        /// </summary>
        static public int GlobalIndex = -1;

        public string Name { get; set; }

        public InventoryItemStatus Status { get; set; }

        public int Index { get; set; }

        static public int GlobalSelectedIndex = -1;

        public int SelectedIndex { get; set; }

        #region Modification functions

        //
        // mutate this item to the new status
        //
        public void SetStatus(InventoryItemStatus status)
        {
            // if changing from having to not having, clear the index
            if (Status == InventoryItemStatus.Own && status != InventoryItemStatus.Own)
                Index = -1;

            // if changing from not having to having, assign an index
            if (Status != InventoryItemStatus.Own && status == InventoryItemStatus.Own)
                Index = ++GlobalIndex;

            // Status is assigned last because the checks above compare the old status with the new
            // one; Own to Own keeps the existing Index.
            Status = status;
        }

        public void SelectItem()
        {
            SelectedIndex = ++GlobalSelectedIndex;
        }

        public void UnselectItem()
        {
            SelectedIndex = -1;
        }

        public override string ToString()
        {
            return Status.ToString();
        }
        #endregion


        /// <summary>
        /// The copy goes through the typed constructor, so it keeps the same Index instead of
        /// drawing a new one.
        /// </summary>
        public object Clone()
        {
            return new InventoryItem(Name, Status, Index, SelectedIndex);
        }

        /// <summary>
        /// A null newValue clears the caller's reference; otherwise an existing item is overwritten
        /// field by field so other references to it see the restored values, and SetStatus is
        /// bypassed, so no index is drawn or cleared.
        /// </summary>
        public static void Restore(ref InventoryItem item, InventoryItem newValue)
        {
            // if null, just destroy the item
            if (newValue == null)
            {
                item = null;
                return;
            }

            // if not null, but the destination is null - fabricate the item
            if (item == null)
            {
                item = new InventoryItem(newValue.Name, newValue.Status, newValue.Index, newValue.SelectedIndex);
                GlobalSelectedIndex = Mathf.Max(GlobalSelectedIndex, newValue.SelectedIndex);
                return;
            }

            item.Name = newValue.Name;
            item.Status = newValue.Status;
            item.Index = newValue.Index;
            item.SelectedIndex = newValue.SelectedIndex;
            GlobalSelectedIndex = Mathf.Max(GlobalSelectedIndex, newValue.SelectedIndex);

        }
    }
}
