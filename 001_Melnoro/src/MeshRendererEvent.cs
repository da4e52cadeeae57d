/*
 * Shows or hides renderers by name when the event plays. Reload copies the current names of the
 * assigned parent and child objects into the stored name strings. Play uses those strings to find
 * the objects again, so the links survive a scene or asset reload. Each MeshRendererEventParent
 * entry names a parent, and each of its meshRenderers entries names a descendant whose Renderer is
 * switched on or off according to that entry's own enableMeshRenderer flag.
 */
using UnityEngine;

public class MeshRendererEvent : GameEvent {

	public bool muteEvent = false;
    //Old code base
    public GameObject obj;
    public string objName;
    public MeshRendererEventParent[] objects;
    public bool enableMeshRenderer = false;
    /// <summary>
    /// Loop counters shared by Reload and Play, kept as fields instead of locals.
    /// </summary>
    private int x;
    private int y;

    public override void Reload()
    {
        if (obj && obj.name != objName) {
			objName = obj.name;
		}
        for (x = 0; x < objects.Length; x++) {
            if (objects[x].parentObj && objects[x].parentObj.name != objects[x].parentObjName) {
                objects[x].parentObjName = objects[x].parentObj.name;
            }
            for (y = 0; y < objects[x].meshRenderers.Length; y++) {
                if (objects[x].meshRenderers[y].obj && objects[x].meshRenderers[y].obj.name != objects[x].meshRenderers[y].objName) {
                    objects[x].meshRenderers[y].objName = objects[x].meshRenderers[y].obj.name;
                }
            }
        }
    }
	
	public void Start () {
		// Replaces obj with the scene object named objName, which becomes null if no object
		// matches.
		if (!muteEvent && objName != null)
			obj = GameObject.Find(objName);
	}
	
	public override void Play () 
	{
		if (!muteEvent) {
            for (x = 0; x < objects.Length; x++) {
                // Relinks a lost parent reference by its stored name before its children are
                // searched.
                if (!objects[x].parentObj && GameObject.Find(objects[x].parentObjName) != null) {
                    objects[x].parentObj = GameObject.Find(objects[x].parentObjName);
                }
                for (y = 0; y < objects[x].meshRenderers.Length; y++) {
                    if (objects[x].parentObj) {
                        Transform[] children = objects[x].parentObj.transform.GetComponentsInChildren<Transform>();
                        // Every descendant is checked, including the parent itself; if several
                        // share the name, the last one found wins.
                        foreach (Transform child in children) {
                            if (child.name == objects[x].meshRenderers[y].objName) {
                                objects[x].meshRenderers[y].obj = child.gameObject;
                            }
                        }
                    }
                    if (objects[x].meshRenderers[y].obj) {
                         if (objects[x].meshRenderers[y].enableMeshRenderer) {
                            objects[x].meshRenderers[y].obj.GetComponent<Renderer>().enabled = true;
                        }
                        else {
                            objects[x].meshRenderers[y].obj.GetComponent<Renderer>().enabled = false;
                        }
                    }
                }
            }
		}
		base.Play();
	}
	
	public override void Stop () 
	{
		base.Stop();
	}
}
