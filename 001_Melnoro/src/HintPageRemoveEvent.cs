/*
 * Removes the hint page with the given Uuid through PosScript when played.
 */
using UnityEngine;

public class HintPageRemoveEvent : GameEvent {
    
    public string Uuid;

    public HintPageRemoveEvent() {}

    public override void Play() {
        PosScript.RemoveHintPage(Uuid);
        base.Play();
    }
}
