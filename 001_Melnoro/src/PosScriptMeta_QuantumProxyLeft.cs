/// <summary>
/// A proxy that resides in the left world. See PosScriptMeta_QuantumProxyRight.
/// </summary>
[FriendlyName("Quantum Proxy (L)", "Allows for transmitting links across long distances.")]
[NodePath("Meta")]
public class PosScriptMeta_QuantumProxyLeft : PosScriptLogic
{
    /// <summary>
    /// Receives links by ID on the left side; this node itself does nothing with them.
    /// </summary>
    public void In(string ID)
    {

    }
}
