/*
 * Sends its configured trigger string to PosGuiLayers.SendTrigger when SendTrigger is called.
 */
using UnityEngine;

public class TriggerSender : MonoBehaviour
{
    public string trigger;

    public void SendTrigger()
    {
        PosGuiLayers.SendTrigger(trigger);
    }
}
