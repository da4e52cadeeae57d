/*
 * Builds a GameObject with a WaitAction for one INodeWaiter and parents it under a shared "Wait
 * Threads" object made on first need; Wait starts the timing.
 */
using UnityEngine;


public class PosWaiter 
{
    private INodeWaiter nodeWaiter;

    private WaitAction waitAction;

    private GameObject go;

    public PosWaiter(INodeWaiter nodeWaiter)
    {
        this.nodeWaiter = nodeWaiter;
        go = new GameObject("Wait Thread");
        waitAction = go.AddComponent<WaitAction>();
        // Find sees only active objects, so an inactive parent leads to a second one being
        // created.
        GameObject threadParent = GameObject.Find("Wait Threads");
        if (threadParent == null)
        {
            threadParent = new GameObject("Wait Threads");
        }
        go.transform.SetParent(threadParent.transform, false);
    }

    public void Wait()
    {
        waitAction.Init(nodeWaiter);
    }
    
}
