/*
 * When an object tagged "Mime" enters this trigger and the global bool "MimeReadyToFollowGabe" is
 * false, its collider is disabled so it cannot fire this again. The interface manager is then
 * asked to run subroutineName, passing an action that does nothing.
 */
using UnityEngine;

using Melnoro;
using Melnoro.LogicManager;
using Melnoro.Gameplay;
using Melnoro.Ui;

public class MimeSubroutineTrigger : MonoBehaviour
{
    public string subroutineName;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider collisionInfo)
    {
        if (collisionInfo.gameObject.tag == "Mime" && PosScript.GetGlobalBool("MimeReadyToFollowGabe") == false)
        {
            collisionInfo.gameObject.GetComponent<Collider>().enabled = false;
            Debug.Log("Collided");

            // An empty name skips the call here, while a null name passes this check and is
            // stopped in CallSubroutine.
            if (subroutineName != string.Empty)
                CallSubroutine(subroutineName);
        }
    }

    void CallSubroutine(string subroutineName)
    {
        IInterfaceManager iMgr = LogicManager.InterfaceManager;
        if (iMgr != null && subroutineName != null)
            iMgr.CallSubroutine(subroutineName, new DummyAction());
    }

    /// <summary>
    /// Supplies the IAction that CallSubroutine requires; its Trigger does nothing.
    /// </summary>
    class DummyAction : IAction
    {
        #region IAction Members
        public string Name { get; set; }
        public string ScriptName { get; set; }
        public void Trigger() { }
        #endregion
    }
}
