using UnityEngine;

public class InstantiateEvent : GameEvent {

    public bool muteEvent = false;

    public string nameOfObject;

    private GameObject instanceObject;

    public InstantiateEvent() {}

    public void Start() {
    }

    public override void Play() {

        if(muteEvent == false) {

            // use to prefab object in scene
            instanceObject = GameObject.Instantiate(Resources.Load("Prefabs/InventoryZooms/" + nameOfObject)) as GameObject;
            // Renaming drops Unity's "(Clone)" suffix, so later events can find the object with
            // GameObject.Find(nameOfObject).
            instanceObject.name = nameOfObject;
        }

        // keep at end of play for subtitle timing
        base.Play();
    }

    public override void UpdateState() {
        
    }

    public override void Stop() {
        
        // keep at end of play for subtitle timing
        base.Stop();
    }
}
