/*
 * Reveals an answer on the hint page with the given Uuid through PosScript when played.
 */
using UnityEngine;
using UnityEngine.Events;

public class HintPageRevealAnswerEvent : GameEvent {
    
    public string Uuid;

    public HintPageRevealAnswerEvent() {}

    public override void Play() {
        PosScript.RevealAnswer(Uuid);
        base.Play();
    }
}
