/*
 * Unity component that, when an object tagged Player or NPC enters its trigger collider, or when
 * TriggerSubroutine is called directly, sends its subroutineName to the interface manager held by
 * LogicManager. It passes a placeholder action along with the name, and that action's Trigger does
 * nothing.
 */
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using Melnoro.Gameplay;
using Melnoro.LogicManager;

public class SubroutineTrigger : MonoBehaviour {

	public string subroutineName;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider collisionInfo) {
		if (collisionInfo.gameObject.tag == "Player" || collisionInfo.gameObject.tag == "NPC" ) {

			Debug.Log(collisionInfo.gameObject.name + " Collided with " + transform.name);
			// A null name passes this check but is then dropped by the null test in
			// CallSubroutine.
			if (subroutineName != string.Empty) {
				CallSubroutine(subroutineName);
			}

		}


    }

    public void TriggerSubroutine()
    {
        CallSubroutine(subroutineName);
    }

    public void CallSubroutine(string subroutineName)
    {
        IInterfaceManager InterfaceManager = LogicManager.InterfaceManager;

        // Nothing is sent when no interface manager is set or the name is null.
        if (InterfaceManager != null && subroutineName != null)
        {
            InterfaceManager.CallSubroutine(subroutineName, new DummyAction());
        }
    }

    private class DummyAction : IAction
    {
        public string Name { get; set; }
        public string ScriptName { get; set; }

        public void Trigger()
        {
        }
    }
}
