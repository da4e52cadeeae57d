/*
 * Turns off or on the global PosGuiLayers.NoWalking flag when played; if both boxes are ticked,
 * the enable step runs last, so walking ends up allowed.
 */
using UnityEngine;

public class WalkDisableEvent : GameEvent{
	
	public bool muteEvent;
	
	public bool disableWalking;
	
	public bool enableWalking;

	void Start () {
	}
	
	public override void Play(){
		
		if(!muteEvent){
			
			if(disableWalking == true){
				PosGuiLayers.NoWalking = true;
			}
			
			if(enableWalking == true){
				PosGuiLayers.NoWalking = false;
			}
		}
		
		base.Play();
	}
	
	void Update () {
	
	}
	
	public override void Stop(){
				
		base.Stop();
	}
	
}
