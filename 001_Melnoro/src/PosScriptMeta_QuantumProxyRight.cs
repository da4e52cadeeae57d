/// <summary>
/// A proxy that resides in the right world. Call to activate all connected nodes.
/// </summary>
[FriendlyName("Quantum Proxy (R)", "Allows for transmitting links across long distances.")]
[NodePath("Meta")]
public class PosScriptMeta_QuantumProxyRight : PosScriptLogic
{
    public event System.EventHandler Out;
    
    /// <summary>
    /// Each call raises Out once, activating every node connected to it.
    /// </summary>
    public void In(string ID)
    {
        if (Out != null) Out(this, null);
    }
}
