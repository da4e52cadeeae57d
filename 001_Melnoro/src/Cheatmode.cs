/*
 * When the C key is released, marks the listed inventory items as owned, forces the listed global
 * bool variables to true or false, and loads newLevel one second later if it is not empty. The
 * three counters are fields that are never reset, so each list is walked only once. On later
 * presses the loops start at their end and change nothing, while the delayed level load still runs
 * each time.
 */
using UnityEngine;
using Melnoro.Gameplay;
using Melnoro.LogicManager;

public class Cheatmode : MonoBehaviour {

	public string[] itemsToAdd;
	public string[] variablesToSetTrue;
	public string[] variablesToSetFalse;
	public string newLevel;
	private int itemCount;
	private int trueCount;
	private int falseCount;
	private InventoryItem itemToChange;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp("c")){
			if(itemsToAdd.Length > 0){
				AddInventory();
			}
			if(variablesToSetTrue.Length > 0){
				SetVariablesTrue();
			}
			if(variablesToSetFalse.Length > 0){
				SetVariablesFalse();
			}
			
			if(newLevel != string.Empty){
				// NewLevel is reached by its name through Invoke, so renaming the method means
				// changing this string too.
				Invoke("NewLevel",1.0f);
			}
		}
	}
	
	void AddInventory(){
		while(itemCount < itemsToAdd.Length){
			if(itemsToAdd[itemCount] != string.Empty){
				itemToChange = PosScript.GlobalContext.Get<InventoryItem>(itemsToAdd[itemCount]);
				itemToChange.SetStatus(InventoryItemStatus.Own);
			}
					
			itemCount++;
		}
		// Refresh runs on every press, even when the loop above had no entries left to walk.
		LogicManager.InterfaceManager.InventoryWindow.Refresh();
	}

	void SetVariablesTrue(){
		while(trueCount < variablesToSetTrue.Length){
			if(variablesToSetTrue[trueCount] != string.Empty){
				if(PosScript.GlobalContext.Get<bool>(variablesToSetTrue[trueCount]) != true){
					PosScript.GlobalContext.Set<bool>(variablesToSetTrue[trueCount],true);
				}
				else{
					Debug.Log (variablesToSetTrue[trueCount] + " is already True");
				}
			}
					
			trueCount++;
		}
	}
	
	void SetVariablesFalse(){
		while(falseCount < variablesToSetFalse.Length){
			if(variablesToSetFalse[falseCount] != string.Empty){
				if(PosScript.GlobalContext.Get<bool>(variablesToSetFalse[falseCount]) != false){
					PosScript.GlobalContext.Set<bool>(variablesToSetFalse[falseCount],false);
				}
				else{
					Debug.Log (variablesToSetFalse[falseCount] + " is already False");
				}
			}
					
			falseCount++;
		}
	}
	
	private void NewLevel(){
		PosUnityHelper.LoadLevel(newLevel);
	}
}
