/*
 * Broadcasts one shown-or-hidden state to every non-null transition in transitionList by calling
 * SetTransitionState on each.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI2TransitionManager : MonoBehaviour
{
    public string id;
    public bool isVisible;
    
    public List<GUI2Transition> transitionList;

    // Use this for initialization
    protected virtual void Start () {
    
    }
    
    // Update is called once per frame
    protected virtual void Update () {
    }

    public virtual void SetTransition(string transitionName, bool inState)
    {
        for (int i = 0; i < transitionList.Count; i++){
            // Null entries are skipped, so unassigned or destroyed slots in the list are passed
            // over.
            if (transitionList[i] != null){
                transitionList[i].SetTransitionState(inState);
            }
        }
    }
}
