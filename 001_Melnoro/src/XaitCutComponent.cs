/*
 * Holds a two-state cut flag, UNCUT or CUT, for its object.
 */
using UnityEngine;

public class XaitCutComponent : MonoBehaviour
{
    public CutState State;
    
    public enum CutState
    {
        UNCUT,
        CUT
    }
}
