using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.SaveGame;
using Melnoro.Script;
using Melnoro.Script.Core;
using Melnoro.Ui;
using Melnoro.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
/// <summary>
/// Any object that can run a pscript.
/// </summary>
[AddComponentMenu("Example Studios/Logic Manager/PosScript")]
public class PosScript : MonoBehaviour
{
	// Unique identifier for this script
	// The easiest way to allow designers to add instances of
	// this script is to create a prefab containing this object.
	// That object is then made unique by having the pscript name
	// set as the name of the gameobject.
	// 
	// The PosScript will always have the pscript name as its
	// Visual Script Name.
	// 
	// To avoid collisions with other objects in the scene all
	// objects instantiated should also have the uuid appended
	// to the name of the object.
	[HideInInspector]
	public string VisualScriptName;
	[HideInInspector]
	public string VisualScriptUuid;

	protected static Context globalContext;

	[HideInInspector]
	public static bool LoadedFromSave;
	private bool isLoadingFromSave = false;

	private static HintPage newHintPage;

	//Set the current inventory item.
	public const string CURRENT_ITEM_VARIABLE_NAME = "Current Inventory Item Name";
	private static IDictionary<int, IList<InventoryItem>> inventoryBags = new Dictionary<int, IList<InventoryItem>>();
    private static int currentInventoryBag = 1;
    private static int currentHintBag = 1;

	/**
	 * This is the total number of initialized scripts. Essentially it lets us
	 * tell when we're faking an initialization to show the intro
	 */
	private static int initState = 0;

	// Some scripts are unloaded when we leave the scene.
	// When we unload we save any state in these members and
	// load the state back if the script is used again.
	protected static IDictionary<string, IDictionary<string, object>> unloadedScriptValues =
		new Dictionary<string, IDictionary<string, object>>();

	// This teleport data allows us to save the features in the world and then be able to
	// say "put them on this spot". To save you just need to have
	//  PosScript.SaveTeleportData(<character name>, slot);
	//  and to restore you just need to have
	//  PosScript.LoadTeleportData(<Character name>, slot);
	//
	//  To allow the microscope to remain in the correct spot, we have to have a script that saves the data, and then sets the scopes position
	//  back to their default positions in the world.
	private static IDictionary<string, IList<CharacterData>> teleportData = new Dictionary<string, IList<CharacterData>>();

	private static IList<string> triggeredNodes = new List<string>();

    private static Hashtable hintBook = new Hashtable();
    private static List<HintPage> orderedHintBook = new List<HintPage>();
    private static object hintLock = new object();
	/// <summary>
	/// Node uuids are kept with no duplicates in a list, and the list is written to and read from
	/// save games as it is.
	/// </summary>
	public static bool IsTriggered(string uuid)
	{
		return triggeredNodes.Contains(uuid);
	}
	public static void Trigger(string uuid)
	{
		if (!triggeredNodes.Contains(uuid))
		{
			triggeredNodes.Add(uuid);
		}
	}
    /// <summary>
    /// A HintBagIndex of 0 clears every bag. Any other value removes only the pages whose bagIndex
    /// matches it.
    /// </summary>
    public static void ClearHintBook(int HintBagIndex = 0)
    {
        lock (hintLock)
        {
            if (HintBagIndex == 0)
            {
                hintBook.Clear();
                orderedHintBook.Clear();
            }
            else
            {
                // Iterates a copy returned by GetHintBook, so removing pages from orderedHintBook
                // during the loop does not change the collection being enumerated.
                List<HintPage> hintPages = GetHintBook(HintBagIndex);
                foreach (HintPage hp in hintPages)
                {
                    orderedHintBook.Remove(hp);
                    hintBook.Remove(hp.uuid);
                }
            }
        }
    }

    /// <summary>
    /// A uuid already present is ignored, so the existing page and its revealed count are kept.
    /// hintBook provides lookup by uuid, and orderedHintBook keeps insertion order for display and
    /// saving.
    /// </summary>
    public static void AddHintPage(string uuid, int totalAnswers, int totalRevealedAnswers, int bagIndex, bool triggeredByEvent)
    {
        lock (hintLock)
        {
            if (!hintBook.ContainsKey(uuid))
            {
                HintPage hp = new HintPage(uuid, totalAnswers, totalRevealedAnswers, bagIndex);
                hintBook[uuid] = hp;
                orderedHintBook.Add(hp);

				// Only pages added by events are queued for a notification. Update delivers it
				// once the GUI is not busy. Restoring from a save passes false, so loading never
				// triggers notifications.
				if (triggeredByEvent && LogicManager.InterfaceManager != null)
				{
					newHintPage = hp;
				}
            }
        }
    }

    public static void RemoveHintPage(string uuid)
    {
        lock (hintLock)
        {
            if (hintBook.ContainsKey(uuid))
            {
                HintPage hp = (HintPage)hintBook[uuid];
                hintBook.Remove(uuid);
                orderedHintBook.Remove(hp);
            }
        }
    }

    public static void RevealAnswer(string uuid)
    {
        lock (hintLock)
        {
            if (hintBook.ContainsKey(uuid))
            {
                HintPage hp = (HintPage)hintBook[uuid];
                hp.RevealAnswer();
            }
        }
    }

    public static HintPage GetHintPage(string uuid)
    {
        lock (hintLock)
        {
            if (!hintBook.ContainsKey(uuid))
            {
                return null;
            }

            return (HintPage)hintBook[uuid];
        }
    }

    /// <summary>
    /// Returns a new list of the current hint bag's pages in the order they were added.
    /// </summary>
    public static List<HintPage> GetHintBook()
    {
        lock (hintLock)
        {
            return GetHintBook(currentHintBag);
        }        

    }

    public static List<HintPage> GetHintBooks()
    {
        lock (hintLock)
        {
            List<HintPage> hintbooks = new List<HintPage>();

            foreach (HintPage hp in orderedHintBook)
            {
                hintbooks.Add(hp);
            }

            return hintbooks;
        }        
    }

    public static List<HintPage> GetHintBook(int hintBagIndex)
    {
        lock (hintLock)
        {
            List<HintPage> hintBooks = new List<HintPage>();

            foreach (HintPage hp in orderedHintBook)
            {
                if (hp.bagIndex == hintBagIndex)
                {
                    hintBooks.Add(hp);
                }
            }

            return hintBooks;
        }
    }

    /// <summary>
    /// Snapshots every inventory item into the bag being left, then applies the target bag's
    /// snapshot. Items the target bag does not list are set to NotOwned with both indices at -1.
    /// Switching to the current bag does nothing.
    /// </summary>
    public static void SwitchInventoryBag(int Index)
    {
        if (currentInventoryBag != Index)
        {
            List<InventoryItem> unselectedItems = new List<InventoryItem>();

            inventoryBags[currentInventoryBag] = new List<InventoryItem>();
            Context context = GlobalContext;

            if (context != null)
            {
                ContextVariable[] allItems = context.VariablesWithType(typeof(InventoryItem));
                for (int j = 0; j < allItems.Length; j++)
                {
                    string itemName = allItems[j].Name;
                    InventoryItem curItem = context.Get<InventoryItem>(itemName);
                    // Clones are stored so that later changes to the live context items do not
                    // alter the saved bag.
                    inventoryBags[currentInventoryBag].Add((InventoryItem)curItem.Clone());

                    //track our items we wont use so can reset their selected index later
                    unselectedItems.Add(curItem);
                }
            }

            // A bag seen for the first time starts empty, so after the switch every item is reset
            // to NotOwned.
            if (!inventoryBags.ContainsKey(Index))
            {
                inventoryBags[Index] = new List<InventoryItem>();
            }

            if (context != null)
            {
                foreach (InventoryItem item in inventoryBags[Index])
                {
					// An item stored in a bag that the context can no longer provide is skipped,
					// and the rest of the bag is still restored.
					try
					{
						InventoryItem curItem = context.Get<InventoryItem>(item.Name);
						if (curItem != null)
						{
							InventoryItem.Restore(ref curItem, item);
							// Items restored from the target bag are removed here so that only
							// items the bag does not mention get reset below.
							unselectedItems.Remove(curItem);
						}
					}
					catch (Exception)
					{
					}
                }
                foreach (InventoryItem item in unselectedItems)
                {
                    InventoryItem curItem = context.Get<InventoryItem>(item.Name);
                    InventoryItem.Restore(ref curItem, new InventoryItem(item.Name, InventoryItemStatus.NotOwned, -1, -1));
                }                
            }

            currentInventoryBag = Index;

            IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
            if (interfaceManager != null)
            {
                interfaceManager.InventoryWindow.Refresh();
            }
        }
    }

    //Special version that will track whats currently set to our moving item
    public static void SwitchInventoryBag(int Index, InventoryItem movingItem)
    {
        Context context = GlobalContext;

        // A bag seen for the first time lists every item as not owned, as a new bag starts empty;
        // only the moving item is made Own in it below.
        if (!inventoryBags.ContainsKey(Index))
        {
            inventoryBags[Index] = new List<InventoryItem>();

            ContextVariable[] allItems = context.VariablesWithType(typeof(InventoryItem));
            for (int j = 0; j < allItems.Length; j++)
            {
                string itemName = allItems[j].Name;
                inventoryBags[Index].Add(new InventoryItem(itemName, InventoryItemStatus.NotOwned, -1, -1));
            }
        }

        //first reset our inventory bags to see if they had the item we want to enter the new bag with
        foreach (IList<InventoryItem> bagList in inventoryBags.Values)
        {
            foreach (InventoryItem item in bagList)
            {
                if (item.Name.Equals(movingItem.Name) && (item.Status == InventoryItemStatus.Own))
                {
                    item.SetStatus(InventoryItemStatus.EverOwned);
                    break;
                }
            }
        }

        //then make sure the new bag contains the item we are looking for
        foreach (InventoryItem item in inventoryBags[Index])
        {
            if (item.Name.Equals(movingItem.Name))
            {
                item.SetStatus(InventoryItemStatus.Own);
                break;
            }
        }

        InventoryItem movingCurItem = context.Get<InventoryItem>(movingItem.Name);

        // If the target is not the active bag, the live item is demoted so it disappears from the
        // current inventory. If it is the active bag, the live item becomes Own.
        if ((currentInventoryBag != Index) && movingCurItem.Status == InventoryItemStatus.Own)
        {
            movingCurItem.SetStatus(InventoryItemStatus.EverOwned);
        }
        else if (currentInventoryBag == Index)
        {
            movingCurItem.SetStatus(InventoryItemStatus.Own);
        }

        movingCurItem.UnselectItem();

        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            interfaceManager.InventoryWindow.Refresh();
        }
    }

    public static int GetCurrentInventoryBag()
    {
        return currentInventoryBag;
    }

    public static void SwitchHintBag(int Index)
    {
        currentHintBag = Index;
    }

    public static int GetCurrentHintBag()
    {
        return currentHintBag;
    }
   
	public static void SaveTeleportData(string characterName, int slot)
	{
		GameObject character = GameObject.Find(characterName);
		if (character != null)
		{
			CharacterData data = new CharacterData(character.transform.position, character.transform.rotation);
			if (!teleportData.ContainsKey(characterName))
			{
				teleportData[characterName] = new List<CharacterData>();
			}
			IList<CharacterData> slots = teleportData[characterName];
			// Pads the list with default entries so that any non-negative slot can be written.
			// Saving slot 3 into an empty list first adds four entries.
			while (slots.Count <= slot)
			{
				slots.Add(new CharacterData());
			}
			slots[slot] = data;
		}
	}

	public static void LoadTeleportData(string characterName, int slot)
	{
		GameObject character = GameObject.Find(characterName);
		if (character != null)
		{
			if (teleportData.ContainsKey(characterName))
			{
				// Slots that were never saved, or lie past the end of the list, leave the
				// character where it is. A padded slot that was never written holds a default
				// CharacterData.
				if (teleportData[characterName].Count > slot)
				{
					CharacterData data = teleportData[characterName][slot];
					character.transform.position = data.Position;
					character.transform.rotation = data.Rotation;
				}
			}
		}
	}

	/**
	 * Returns the global script context where global variables are stored.
	 */
	public static Context GlobalContext
	{
		get
		{
			if (globalContext == null)
			{
                System.Type type = PosTypes.Resolve("Melnoro.Script.Generated.GlobalVariableContext");
				if (type == null)
				{
					UnityEngine.Debug.LogError("Failed to load global variables");
				}
				globalContext = (Context)Activator.CreateInstance(type);
				if (globalContext == null)
				{
					UnityEngine.Debug.LogError("Failed to instantiate global variables");
				}
			}
			return globalContext;
		}
	}

	/**
	 * Returns a list of the inventory items a player has.
	 * 
	 * This property executes the query and delivers a new list on
	 * each request so there is overhead to calling it multiple times.
	 */
	public static List<string> OwnedInventoryItems
	{
		get
		{
			List < InventoryItem > items = new List<InventoryItem>();
			Context context = GlobalContext;
			if (context != null)
			{
				ContextVariable[] allItems = context.VariablesWithType(typeof(InventoryItem));
				for (int j=0; j<allItems.Length; j++)
				{
					string itemName = allItems[j].Name;
					InventoryItem curItem = context.Get<InventoryItem>(itemName);
					if (curItem.Status == InventoryItemStatus.Own)
					{
						items.Add(curItem);
					}
				}
			}
			// Items are sorted by their Index, so the displayed order follows the Index values
			// rather than the order of variables in the context.
			items.Sort(CompareItems);
			List<string> output = new List<string>();
			foreach (InventoryItem curItem in items)
			{
				output.Add(curItem.Name);
			}

			return output;
		}
	}

	public static List<string> SelectedInventoryItems
	{
		get
		{
			List<InventoryItem> items = new List<InventoryItem>();
			Context context = GlobalContext;
			if (context != null)
			{
				ContextVariable[] allItems = context.VariablesWithType(typeof(InventoryItem));
				for (int j=0; j<allItems.Length; j++)
				{
					string itemName = allItems[j].Name;
					InventoryItem curItem = context.Get<InventoryItem>(itemName);
					// A SelectedIndex of -1 means the item is owned but not selected.
					if (curItem.Status == InventoryItemStatus.Own && curItem.SelectedIndex != -1)
					{
						items.Add(curItem);
					}
				}
			}
			items.Sort(CompareSelectedItems);
			// Sorted by ascending SelectedIndex and then reversed, so the item with the highest
			// SelectedIndex comes first.
			items.Reverse();
			List<string> output = new List<string>();
			foreach (InventoryItem curItem in items)
			{
				output.Add(curItem.Name);
			}

			return output;
		}
	}

	/**
	 * Returns a list of active global strings.
	 * 
	 * This property executes the query and delivers a new list on
	 * each request so there is overhead to calling it multiple times.
	 */
	public static List<string> GlobalStrings
	{
		get
		{
			List<string> output = new List<string>();
			Context context = GlobalContext;
			if (context != null)
			{
				ContextVariable[] allVars = context.VariablesWithType(typeof(string));
				for (int j = 0; j<allVars.Length; j++)
				{
					string variableName = allVars[j].Name;
					output.Add(context.Get<string>(variableName));
				}
			}
			return output;
		}
	}

	private static int CompareItems(InventoryItem a, InventoryItem b)
	{
		return a.Index.CompareTo(b.Index);
	}
	private static int CompareSelectedItems(InventoryItem a, InventoryItem b)
	{
		return a.SelectedIndex.CompareTo(b.SelectedIndex);
	}


	/**
	 * Returns the currently selected inventory item name.
	 */
	public static string CurrentItem
	{
		get
		{
			Context globalContext = GlobalContext;

			if (globalContext == null)
			{
				return null;
			}

			string currentItemName = globalContext.Get<string>(CURRENT_ITEM_VARIABLE_NAME);

			// Reading this property clears a stored selection whose item is no longer owned, so a
			// getter call can change global state.
			if (currentItemName != null)
			{            
				//make sure we actually have this current item.
				InventoryItem inventoryItem = GlobalContext.Get<InventoryItem>(currentItemName);
				if (inventoryItem.Status == InventoryItemStatus.Own)
				{
					return currentItemName;
				}
				else
				{
					// If we do not own the item there is no
					// selection to be made.
					globalContext.Set<string>(CURRENT_ITEM_VARIABLE_NAME, null);
				}
			}

			return null;
		}
		set
		{
			Context globalContext = GlobalContext;

			if (globalContext == null)
			{
				return;
			}

			// Current implementation does not check to see whether the item
			// exists or belongs to your inventory.
			globalContext.Set<string>(CURRENT_ITEM_VARIABLE_NAME, value);

			// A null value clears the selection; there is no item to select.
			if (value != null)
			{
				InventoryItem item = GlobalContext.Get<InventoryItem>(value);
				item.SelectItem();
			}

			IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
			if (interfaceManager != null)
			{
				if (interfaceManager.InventoryWindow != null)
				{
					interfaceManager.InventoryWindow.Refresh();
				}
			}
		}
	}

	/**
	 * Make the character possesing inventory item `itemName`
	 * 
	 * This script operation is idempotent. Done multiple times with the
	 * same parameters the postcondition after each call will be the
	 * same and there won't be a change in world state.
	 */
	public static void AddItem(string itemName)
	{
		Context globalContext = GlobalContext;
		if (globalContext == null)
		{
			UnityEngine.Debug.LogWarning("Can't add item: Missing global context.");
			return;
		}

		InventoryItem item = GlobalContext.Get<InventoryItem>(itemName);
		if (item == null)
		{
			UnityEngine.Debug.LogWarning("Can't add item: " + itemName + " does not exist.");
			return;
		}
		item.SetStatus(InventoryItemStatus.Own);
	}

	/**
	 * Get the value of global boolean variable in the current script.
	 * 
	 * Returns false of the name is not associated with a variable.
	 */
	public static bool GetGlobalBool(string name)
	{
		// Note that the overload below returns false, not defaultValue, when there is no global
		// context.
		return GetGlobalBool(name, false);
	}

	/**
	 * Get the value of global boolean variable in the current script.
	 * 
	 * Returns `defaultValue` if the name is not associated with a variable.
	 */
	public static bool GetGlobalBool(string name, bool defaultValue)
	{
		Context globalContext = GlobalContext;
		if (globalContext == null)
		{
			return false;
		}
		try
		{
			return globalContext.Get<bool>(name);
		}
		catch (Exception)
		{
			return defaultValue;
		}
	}

	/**
	 * Set the value of global boolean variable in the current script.
	 * The new value is `val`
	 */
	public static void SetGlobalBool(string name, bool val)
	{
		Context globalContext = GlobalContext;
		if (globalContext == null)
		{
			return;
		}
		try
		{
			globalContext.Set<bool>(name, val);
		}
		catch (Exception)
		{
			UnityEngine.Debug.LogError(name + " cannot be set to " + val);
		}
	}

	/**
	 * Get the value of global integer variable in the current script.
	 * 
	 * Returns `defaultValue` if the name is not associated with a variable.
	 */
	public static int GetGlobalInt(string name, int defaultValue)
	{
		Context globalContext = GlobalContext;
		if (globalContext == null)
		{
			return defaultValue;
		}
		try
		{
			return globalContext.Get<int>(name);
		}
		catch (Exception)
		{
			return defaultValue;
		}
	}

	/**
	 * Set the value of global integer variable in the current script.
	 * The new value is `val`
	 */
	public static void SetGlobalInt(string name, int val)
	{
		Context globalContext = GlobalContext;
		if (globalContext == null)
		{
			return;
		}
		try
		{
			globalContext.Set<int>(name, val);
		}
		catch (Exception)
		{
			UnityEngine.Debug.LogError(name + " cannot be set to " + val);
		}
	}

	/**
	 * Get the value of global string variable in the current script.
	 * 
	 * Returns `defaultValue` if the name is not associated with a variable.
	 */
	public static string GetGlobalString(string name, string defaultValue)
	{
		Context globalContext = GlobalContext;
		if (globalContext == null)
		{
			return defaultValue;
		}
		try
		{
			string val = globalContext.Get<string>(name);

			if(val == null)
			{
				return defaultValue;
			}

			return val;
		}
		catch (Exception)
		{
			return defaultValue;
		}
	}

	/**
	 * Set the value of global string variable in the current script.
	 * The new value is `val`
	 */
	public static void SetGlobalString(string name, string val)
	{
		Context globalContext = GlobalContext;
		if (globalContext == null)
		{
			return;
		}
		try
		{
			globalContext.Set<string>(name, val);
		}
		catch (Exception)
		{
			UnityEngine.Debug.LogError(name + " cannot be set to " + val);
		}
	}

	/**
	 * Get the value of global float variable in the current script.
	 * 
	 * Returns `defaultValue` if the name is not associated with a variable.
	 */
	public static float GetGlobalFloat(string name, float defaultValue)
	{
		Context globalContext = GlobalContext;
		if (globalContext == null)
		{
			return defaultValue;
		}
		try
		{
			return globalContext.Get<float>(name);
		}
		catch (Exception)
		{
			return defaultValue;
		}
	}
	/**
	 * Set the value of global float variable in the current script.
	 * The new value is `val`
	 */
	public static void SetGlobalFloat(string name, float val)
	{
		Context globalContext = GlobalContext;
		if (globalContext == null)
		{
			return;
		}
		try
		{
			globalContext.Set<float>(name, val);
		}
		catch (Exception)
		{
			UnityEngine.Debug.LogError(name + " cannot be set to " + val);
		}
	}

	/**
	 * Get the hover text for the given hotspot key. This
	 * includes possible randomization.
	 */
	public static string GetHoverText(string hotspotKey)
	{
		if (hotspotKey != null && hotspotKey.Length > 0)
		{
			// The index variable chooses among numbered variants. With hotspot "Door" and
			// Door_Index equal to 2, "Door_2" is looked up first, then plain "Door".
			int hoverIndex = GetGlobalInt(hotspotKey + "_Index", 0);
			string hoverTextKey = hotspotKey + "_" + hoverIndex;
			string retVal = PosTranslator.GetValue(hoverTextKey, null);
			if (retVal == null)
			{
				retVal = PosTranslator.GetValue(hotspotKey, null);
			}
			return retVal;
		}
		return null;
	}

	/**
	 * Mute the environmental ambience in the scene.
	 */
	public static void MuteAmbience(bool mute)
	{
		
		// Walks "Ambience", "Ambience 2", "Ambience 3" and so on, and stops at the first name that
		// is missing, so a gap in the numbering hides every later object.
		GameObject amb = GameObject.Find("Ambience");
		int i = 2;
		while (amb != null)
		{
			AudioSource audioSource = amb.GetComponent<AudioSource>();
			if (audioSource != null)
			{
				audioSource.GetComponent<VolumeSetter>().Mute = mute;
			}
			amb = GameObject.Find("Ambience " + i);
			i++;
		}		
	}
	/**
	 * Loads the datamaps for this script.
	 * 
	 */
	private void LoadDataMaps()
	{
		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		if (interfaceManager != null)
		{
			interfaceManager.LoadDataMaps(VisualScriptName.Replace(".pscript", string.Empty));
		}
	}

	/**
	 * Clear all subroutine information
	 * 
	 */
	private static void ClearSubroutines()
	{
		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		if (interfaceManager != null)
		{
			interfaceManager.ClearSubroutines();
		}
		else
		{
			UnityEngine.Debug.LogWarning("Failed to clear subroutines. Can't obtain the interface manager.");
		}
	}

	/**
	 * Reset all subroutine information
	 * 
	 */
	private static void Reset()
	{
		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		if (interfaceManager != null)
		{
			interfaceManager.Reset();
		}
		else
		{
			UnityEngine.Debug.LogWarning("Failed to clear subroutines. Can't obtain the interface manager.");
		}
	}

	private void PostGlobalVariableStuff()
	{
		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		if (interfaceManager != null)
		{
			interfaceManager.PostGlobalVariableStuff();
		}
	}

    public class ScriptData : IXmlSerializable
    {
        public int currentHintBag = 1;

        public IDictionary<string, object> globalScriptValues;
        public IDictionary<string, object> globalDiagramScriptValues;
        public IDictionary<string, object> currentSceneScriptValues;
        public IDictionary<string, IDictionary<string, object>> unloadedScriptValues;
        public IDictionary<string, IList<CharacterData>> teleportData;
        public IList<string> triggeredNodes;
        public IList<HintPage> hintBook;
        public IDictionary<int, IList<InventoryItem>> inventoryBags;
        public int currentInventoryBag;
        public int inventoryItemIndex;

        public void Serialize(XmlElement e)
        {
            e.WriteObject("globalScriptValues", globalScriptValues);
            e.WriteObject("globalDiagramScriptValues", globalDiagramScriptValues);
            e.WriteObject("currentSceneScriptValues", currentSceneScriptValues);
            e.WriteObject("unloadedScriptValues", unloadedScriptValues);
            e.WriteObject("teleportData", teleportData);
            e.WriteObject("triggeredNodes", triggeredNodes);
            e.WriteObject("hintBook", hintBook);
            e.WriteObject("inventoryBags", inventoryBags);
            e.WriteObject("currentInventoryBag", currentInventoryBag);
            e.WriteObject("currentHintBag", currentHintBag);
            e.WriteObject("inventoryItemIndex", inventoryItemIndex);
        }

        public void Deserialize(XmlElement e)
        {
            // Each collection is created before reading, so a missing element leaves it empty
            // rather than null. Missing integers fall back to bag 1, hint bag 1 and GlobalIndex
            // -1, the same values FullReset uses.
            e.ReadObject("globalScriptValues", globalScriptValues = new Dictionary<string, object>());
            e.ReadObject("globalDiagramScriptValues", globalDiagramScriptValues = new Dictionary<string, object>());
            e.ReadObject("currentSceneScriptValues", currentSceneScriptValues = new Dictionary<string, object>());
            e.ReadObject("unloadedScriptValues", unloadedScriptValues = new Dictionary<string, IDictionary<string, object>>());
            e.ReadObject("teleportData", teleportData = new Dictionary<string, IList<CharacterData>>());
            e.ReadObject("triggeredNodes", triggeredNodes = new List<string>());
            e.ReadObject("hintBook", hintBook = new List<HintPage>());
            e.ReadObject("inventoryBags", inventoryBags = new Dictionary<int, IList<InventoryItem>>());
            currentInventoryBag = e.ReadInt("currentInventoryBag", 1);
            currentHintBag = e.ReadInt("currentHintBag", 1);
            inventoryItemIndex = e.ReadInt("inventoryItemIndex", -1);
        }
    }

    public ScriptData SaveScriptData()
    {
        ScriptData scriptData = new ScriptData();

        // DictionarySaver(false) keeps only persistent variables. Only the current scene's
        // context, below, also records non-persistent ones.
        DictionarySaver globalScriptDictSaver = new DictionarySaver(false);
        GlobalContext.Save(globalScriptDictSaver);

        scriptData.globalScriptValues = globalScriptDictSaver.dict;

        DictionarySaver globalDiagramScriptDictSaver = new DictionarySaver(false);
        GlobalDiagramContext.Save(globalDiagramScriptDictSaver);
        scriptData.globalDiagramScriptValues = globalDiagramScriptDictSaver.dict;

        DictionarySaver currentSceneScriptDictSaver = new DictionarySaver(true);
        LocalDiagramContext.Save(currentSceneScriptDictSaver);
        scriptData.currentSceneScriptValues = currentSceneScriptDictSaver.dict;

        // These collections are stored by reference, not copied, so changes made after this call
        // and before the data is written show up in the save.
        scriptData.unloadedScriptValues = unloadedScriptValues;
        scriptData.teleportData = teleportData;
        scriptData.triggeredNodes = triggeredNodes;
        // GetHintBooks returns a new list in the order pages were added, so the order in the save
        // matches the display order.
        scriptData.hintBook = GetHintBooks();
        scriptData.inventoryBags = inventoryBags;
        scriptData.currentInventoryBag = currentInventoryBag;
        scriptData.currentHintBag = currentHintBag;
        // GlobalIndex is saved alongside the bags so items added after a load continue numbering
        // from the saved value rather than from -1.
        scriptData.inventoryItemIndex = InventoryItem.GlobalIndex;

        return scriptData;
    }

    public void LoadScriptData(ScriptData scriptData)
    {
        // Set before the coroutine starts so that WakeSelfUp, which checks this flag after its own
        // wait, skips its normal initialization and leaves the setup to SmartLoadScriptData.
        isLoadingFromSave = true;
        StartCoroutine(SmartLoadScriptData(scriptData));
    }

    /// <summary>
    /// Waits for WakeUp before touching any context, so a save that is applied while the scene is
    /// still starting up does not run ahead of the startup that would otherwise initialize the
    /// scene on its own.
    /// </summary>
    private IEnumerator SmartLoadScriptData(ScriptData scriptData)
    {
		while (!startLoadingScripts)
		{
			yield return null;
		}

        LoadedFromSave = true;

        ClearSubroutines();
        Reset();
        
        teleportData = scriptData.teleportData;
        triggeredNodes = scriptData.triggeredNodes;
        ClearHintBook(0);
        foreach (HintPage hp in scriptData.hintBook)
        {
            AddHintPage(hp.uuid, hp.totalAnswers, hp.GetTotalRevealedAnswers(), hp.bagIndex, false);
        }
        inventoryBags = scriptData.inventoryBags;
        currentInventoryBag = scriptData.currentInventoryBag;
        currentHintBag = scriptData.currentHintBag;
        InventoryItem.GlobalIndex = scriptData.inventoryItemIndex;

        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            interfaceManager.InventoryWindow.Refresh();
        }

        unloadedScriptValues = scriptData.unloadedScriptValues;

        // The global context is reset and then filled first, because both diagram contexts are
        // handed GlobalContext through SetGlobalVariables before their own values are loaded.
        GlobalContext.Reset();
        GlobalContext.Load(new DictionaryLoader(GlobalContext, scriptData.globalScriptValues, false));
        // As in a normal scene start (WakeSelfUp): the loaded scene becomes the current one and
        // its light group is switched on.
        GlobalContext.Set<string>("CurrentScene", PosUnityHelper.GetLoadedLevelName());
        SetupLightGroup();

        GlobalDiagramContext.Reset();
        GlobalDiagramContext.SetGlobalVariables(GlobalContext);
        GlobalDiagramContext.Load(new DictionaryLoader(GlobalDiagramContext, scriptData.globalDiagramScriptValues, false));
        InitGlobalDiagramContext();

        LocalDiagramContext.Reset();
        LocalDiagramContext.SetGlobalVariables(GlobalContext);
        // Only the current scene's values are loaded with non-persistent variables included,
        // matching the DictionarySaver(true) used for them in SaveScriptData.
        LocalDiagramContext.Load(new DictionaryLoader(LocalDiagramContext, scriptData.currentSceneScriptValues, true));
        // Music is started before the local diagram is initialized, in the same order as a normal
        // scene start in WakeSelfUp.
        SetupMusic();
        InitLocalDiagramContext();
    }

    /// <summary>
    /// Returns every static and context store to new-game defaults, including the custom save
    /// elements.
    /// </summary>
    private void FullReset()
    {
        ClearSubroutines();
        Reset();
        teleportData.Clear();
        triggeredNodes.Clear();
        ClearHintBook(0);
        inventoryBags.Clear();
        currentInventoryBag = 1;
        currentHintBag = 1;
        InventoryItem.GlobalIndex = -1;

        IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
        if (interfaceManager != null)
        {
            if (interfaceManager.InventoryWindow != null)
            {
                interfaceManager.InventoryWindow.Refresh();
            }

            interfaceManager.CustomSaveElements.SetSaveElements(interfaceManager.CustomSaveElements.GetDefaultSaveElements());
        }


        unloadedScriptValues.Clear();

        GlobalContext.Reset();

        GlobalDiagramContext.Reset();

        LocalDiagramContext.Reset();
    }

    /// <summary>
    /// Returns the first PosScript found in the scene, or null when there is none. With several
    /// PosScripts present, which one is returned depends on the order of the search.
    /// </summary>
    public static PosScript CurrentSceneScript
    {
        get
        {
            UnityEngine.Object[] objs = PosUnityHelper.FindSceneObjectsOfType(typeof(PosScript));
            if(objs == null)
            {
                return null;
            }
            if(objs.Length == 0)
            {
                return null;
            }
            return objs[0] as PosScript;
        }
    }

	private bool startLoadingScripts = false;
	private bool doneLoadingCriticalBundles = false;
	
	/// <summary>
	/// Returns true while initState is 0 or 1, meaning fewer than two scripts have run WakeSelfUp.
	/// </summary>
	public static bool IsFirstTime()
	{
		// this is always true for intro scene
		return (initState < 2);
	}
	
    public static void WakeUp()
    {
        PosScript ps = PosUnityHelper.FindSceneObject<PosScript>();
        if (ps != null)
        {
            ps.startLoadingScripts = true;
        }
    }
	
	public static void BundleWakeUp()
	{
		PosScript ps = PosUnityHelper.FindSceneObject<PosScript>();
        if (ps != null)
        {
            ps.doneLoadingCriticalBundles = true;
        }
	}

	/**
	 * Used during initial setup to make sure that the assembly
	 * is loaded by the correct thread.
	 */
    public void Awake()
    {
        StartCoroutine(WakeSelfUp());
    }
	
	public IEnumerator WakeSelfUp()
	{
		// Counts up to 2 and then stops. IsFirstTime is true until a second PosScript has woken,
		// which covers the intro scene.
		if (initState == 0)
        {
            initState = 1;
        }
        else if (initState == 1)
        {
            initState = 2;
        }
		LoadDataMaps();
        PosTypes.EnsurePosScriptAssemblyLoaded();      
		
		// Both WakeUp and BundleWakeUp must have been called before any script runs. Either one
		// alone leaves this coroutine waiting.
		while (!startLoadingScripts || !doneLoadingCriticalBundles)
		{
			yield return null;
		}
        
        PostGlobalVariableStuff();

        /*
         * If neither the SaveGame system nor the PosScript itself is going to handle loading
         * then proceed with initialization on our own.
         * 
         * Otherwise skip this. It will get handled later when the game is being loaded.
         */
        if (!SaveGame.IsLoading && !isLoadingFromSave)
        {
            // This scene starts without a save, so Loaded From Save nodes go False again.
            LoadedFromSave = false;

            if (SaveGame.IsNewGame)
            {
                FullReset();
                // The flag is cleared so later scene loads in the same game keep their state
                // instead of resetting again.
                SaveGame.IsNewGame = false;
            }
            else
            {
                ClearSubroutines();
            }

            GlobalContext.Set<string>("CurrentScene", PosUnityHelper.GetLoadedLevelName());

            SetupLightGroup();

            GlobalDiagramContext.SetGlobalVariables(GlobalContext);

            // Global diagram values saved when an earlier scene was destroyed are loaded back
            // under the fixed "Global Diagrams" key.
            if (unloadedScriptValues.ContainsKey(GlobalDiagramContextUuid))
            {
                GlobalDiagramContext.Load(new DictionaryLoader(GlobalDiagramContext, unloadedScriptValues[GlobalDiagramContextUuid], false));
            }
            InitGlobalDiagramContext();

            LocalDiagramContext.SetGlobalVariables(GlobalContext);
            // Restores the values this scene's diagram had when the scene was last left. On the
            // first visit there is no entry and the diagram starts from its defaults.
            if (unloadedScriptValues.ContainsKey(VisualScriptUuid))
            {
                LocalDiagramContext.Load(new DictionaryLoader(LocalDiagramContext, unloadedScriptValues[VisualScriptUuid], false));
            }
            SetupMusic();
            InitLocalDiagramContext();
        }

        isLoadingFromSave = false;
	}

	public void Update()
	{
        // Shows at most one pending hint notification per frame. It waits while the GUI is busy,
        // and a page queued later replaces one that has not been shown yet.
        if (!PosGuiLayers.IsBusy && newHintPage != null)
		{
			LogicManager.InterfaceManager.NotifyOnNewHint(newHintPage);
			newHintPage = null;
		}
	}

    /// <summary>
    /// Keeps both diagram contexts' persistent values under their uuids so that returning to this
    /// scene, or saving the game, can restore them. An entry saved earlier under the same uuid is
    /// overwritten.
    /// </summary>
    public void OnDestroy()
    {
        DictionarySaver globalDipSaver = new DictionarySaver(false);
        GlobalDiagramContext.Save(globalDipSaver);
        unloadedScriptValues[GlobalDiagramContextUuid] = globalDipSaver.dict;

        DictionarySaver localDipSaver = new DictionarySaver(false);
        LocalDiagramContext.Save(localDipSaver);
        unloadedScriptValues[VisualScriptUuid] = localDipSaver.dict;
    }

    protected class DictionaryLoader : IContextLoader
    {
        protected Context context;
        protected IDictionary<string, object> dict;
        protected bool doNonPersistent;

        public DictionaryLoader(Context context, IDictionary<string, object> dict, bool doNonPersistent)
        {
            this.context = context;
            this.dict = dict;
            this.doNonPersistent = doNonPersistent;
        }

        /// <summary>
        /// Non-persistent variables get their default unless this loader was built with
        /// doNonPersistent. A name that is absent from the dictionary also gets the default.
        /// </summary>
        public object Load(string name, bool persistent, object defaultVal)
        {
            if (!persistent && !doNonPersistent)
            {
                return defaultVal;
            }

            object val;
            if (dict.TryGetValue(name, out val))
            {
                return val;
            }
            return defaultVal;
        }
    }

    protected class DictionarySaver : IContextSaver
    {
        public IDictionary<string, object> dict;
        protected bool doNonPersistent;

        public DictionarySaver(bool doNonPersistent)
        {
            this.dict = new Dictionary<string, object>();
            this.doNonPersistent = doNonPersistent;
        }

        /// <summary>
        /// A name that has already been saved keeps its first value, and the duplicate is only
        /// logged.
        /// </summary>
        public void Save(Type type, string name, bool persistent, object value)
        {
            if (!persistent && !doNonPersistent)
            {
                return;
            }

            if (!dict.ContainsKey(name))
            {
                dict.Add(name, value);
            }
            else
            {
                UnityEngine.Debug.LogError("Can't save dictionary key: " + name + " as it already exists.");
            }
        }
    }
	/// <summary>
	/// This also names the scene object that InitGlobalDiagramContext finds or creates. A single
	/// object is reused across scenes when one with this name already exists.
	/// </summary>
	private static string GlobalDiagramContextUuid = "Global Diagrams";

	private Context GlobalDiagramContext
	{
		get
		{
			if (globalDiagramContext == null)
			{
				System.Type type = PosTypes.Resolve("Melnoro.Script.Generated.GlobalDiagrams");
				if (type == null)
				{
					UnityEngine.Debug.LogError("Failed to load global diagrams");
				}
				globalDiagramContext = (Context)Activator.CreateInstance(type);
				if (globalDiagramContext == null)
				{
					UnityEngine.Debug.LogError("Failed to instantiate global diagrams");
				}
			}
			return globalDiagramContext;
		}
	}

	private void InitGlobalDiagramContext()
	{
		GameObject globalDiagramDummyGameObject = GameObject.Find("Global Diagrams");
		if (globalDiagramDummyGameObject == null)
		{
			globalDiagramDummyGameObject = new GameObject("Global Diagrams");
		}
		GlobalDiagramContext.Init(globalDiagramDummyGameObject);
	}

	protected Context globalDiagramContext;

	private Context LocalDiagramContext
	{
		get
		{
			if (localDiagramContext == null)
			{
				// Every scene script's diagram class is found by its uuid, so VisualScriptUuid
				// must be set before this property is first read.
				System.Type type = PosTypes.Resolve("Melnoro.Script.Generated.Diagram_" + VisualScriptUuid);
				if (type == null)
				{
					UnityEngine.Debug.LogError(string.Format("Failed to load pscript {0} ({1})", VisualScriptName, VisualScriptUuid));
				}
				localDiagramContext = (Context)Activator.CreateInstance(type);
				if (localDiagramContext == null)
				{
					UnityEngine.Debug.LogError("Failed to instantiate local diagram");
				}
			}
			return localDiagramContext;
		}
	}

	private void InitLocalDiagramContext()
	{
		// Uses the field directly, so LocalDiagramContext must have been read earlier. Both
		// callers do this through SetGlobalVariables.
		localDiagramContext.Init(gameObject);
	}

	protected Context localDiagramContext;

	private void SetupMusic()
	{
		SceneMusicManager sceneMusicManager = FindObjectOfType(typeof(SceneMusicManager)) as SceneMusicManager;
		if (sceneMusicManager != null)
		{
			sceneMusicManager.StartTheMusic();
		}
	}

	private void SetupLightGroup()
	{
		Camera mainCamera = Camera.main;
		GameObject loadedLightGroup = null;
		GameObject lightGroup = GameObject.Find("Lights");
		if (lightGroup != null)
		{
			// Lights in a dynamically loaded group are switched on only when the scene contains a
			// "Lights" object and the main camera has DynamicLoadProperties.
			if (mainCamera.GetComponent<DynamicLoadProperties>() != null)
			{
				loadedLightGroup = mainCamera.GetComponent<DynamicLoadProperties>().dynamicallyLoadLightgroup();
			}
			if (loadedLightGroup != null)
			{
				foreach (Transform child in loadedLightGroup.transform)
				{
					if (child.GetComponent<Light>() != null)
					{
						child.GetComponent<Light>().enabled = true;
					}
				}
			}
		}
	}
}
