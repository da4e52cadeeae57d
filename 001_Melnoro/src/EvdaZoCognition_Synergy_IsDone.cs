/*
 * Condition node: each call to In stores the cognition bar's IsSynergyDone answer for True and
 * False to read. If the Rue interface manager is missing, it logs a warning and stores false;
 * before the first In, both properties read as if the answer were false.
 */
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;

[NodePath("Interfaces/Cognition/Synergy")]
[FriendlyName("Synergy Is Done")]
public class EvdaZoCognition_Synergy_IsDone : PosScriptLogic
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

        m_CompareValue = interfaceManager.CognitionBar.IsSynergyDone(); 
    }
}
