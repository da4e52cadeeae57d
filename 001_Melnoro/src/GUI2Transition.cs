using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base class for panel transitions. The subclasses override SetTransitionState.
/// </summary>
public class GUI2Transition : MonoBehaviour
{
    public bool isOn;
    
    // Use this for initialization
    protected virtual void Start () {
    
    }
    
    // Update is called once per frame
    protected virtual void Update () {
    
    }
    
    public virtual void SetTransition(string transitionName, bool inState)
    {
        
    }
    
    public virtual void SetTransitionState(bool inState)
    {
        
    }

}
