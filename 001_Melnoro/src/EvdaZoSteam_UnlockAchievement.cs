using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Ui.Rue;

/// <summary>
/// Used to unlock achievements from inside mission scripts.
/// </summary>
[NodePath("Interfaces/Steam")]
[FriendlyName("Unlock Achievement")]
public class EvdaZoSteam_UnlockAchievement : PosScriptLogic {
    /// <summary>
    /// Out is unconditionally true, whatever UnlockAchievement does.
    /// </summary>
    public bool Out { get { return true; } }

    public void In(string Achievement)
    {
		InterfaceManager.UnlockAchievement(Achievement);
    }

}
