/*
 * Loads scene index 2 as soon as this object starts.
 */
using UnityEngine;

public class MobileLoadScreen : MonoBehaviour {
    public void Start() {
        PosUnityHelper.LoadLevel(2);
    }
}
