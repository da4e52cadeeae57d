/*
 * Adds a hint page through PosScript when played, passing the page id, answer counts and bag
 * index.
 */
using UnityEngine;

public class HintPageAddEvent : GameEvent {

    public int BagIndex = 1;
    public string Uuid;
    public int TotalAnswers;
    public int TotalRevealedAnswers;

    public HintPageAddEvent() {}

    public override void Play() {
        PosScript.AddHintPage(Uuid, TotalAnswers, TotalRevealedAnswers, BagIndex, true);
        base.Play();
    }
}
