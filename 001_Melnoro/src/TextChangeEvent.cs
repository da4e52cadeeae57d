/*
 * Sets the text of a named scene object when played, taking the text from the "TextArgument"
 * context key when useTextArgument is set. GUIText and TextBubbleSetter are updated if present.
 * GUITextMeshSetter, if present, is used instead of setting TextMesh directly.
 */
using UnityEngine;

public class TextChangeEvent : GameEvent{
	
	public bool muteEvent;
	
	public GameObject obj;
	public string objName;
	
	public string newText;
	
	void Start () {
		if(!muteEvent){
		
			if(!obj){
				obj = GameObject.Find(objName);
			}
		}
	}
	
	public bool useTextArgument;
	
	public override void Reload(){
		if(obj){
			if(obj.name != null){
				if(obj.name != objName){
					objName = obj.name;
				}
			}
		}
	}
	
	public override void Play(){
		if(!muteEvent){
			if(useTextArgument == true){
				newText = PosScript.GlobalContext.Get<string>("TextArgument");
			}
			
			if(obj){
			
				if(obj.GetComponent<GUIText>() != null){
					obj.GetComponent<GUIText>().text = newText;
				}
				
				// The setter receives the text as a key through ChangeKey; a plain TextMesh is
				// written directly only when no setter exists.
				if(obj.GetComponent<GUITextMeshSetter>() != null){
					obj.GetComponent<GUITextMeshSetter>().ChangeKey(newText);
				}
				else{
					if(obj.GetComponent<TextMesh>() != null){
						obj.GetComponent<TextMesh>().text = newText;
					}
				}
				
				if(obj.GetComponent<TextBubbleSetter>() != null){
					obj.GetComponent<TextBubbleSetter>().ChangeKey(newText);
				}
			}
		}
				
		base.Play();
	}
	
	public override void Stop(){
		base.Stop();
	}
	
}
