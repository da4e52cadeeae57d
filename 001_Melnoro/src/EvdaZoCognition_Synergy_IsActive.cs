/*
 * Condition node: each call to In records whether the cognition bar's current mode is Synergy, and
 * True and False then give that result and its opposite. If the Rue interface manager is missing,
 * it logs a warning and stores false, so False reads true.
 */
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;

[NodePath("Interfaces/Cognition/Synergy")]
[FriendlyName("Synergy Is Active")]
public class EvdaZoCognition_Synergy_IsActive : PosScriptLogic
{
    private bool m_CompareValue;

    public bool True 
    {
        get
        {
            return m_CompareValue;
        }
    }

    public bool False
    {
        get
        {
            return !m_CompareValue;
        }
    }

    public void In()
    {
        IRueInterfaceManager interfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;
        if (interfaceManager == null)
        {
            Debug.LogWarning("Failed to build cognition bar. Can't obtain the interface manager.");
            m_CompareValue = false;
            return;
        }

        m_CompareValue = interfaceManager.CognitionBar.CurrentCognitionMode == CognitionMode.Synergy;
    }
}
