/// <summary>
/// A meta script that requires a certain number of inputs before continuing.
/// </summary>
[FriendlyName("Require Inputs", "Requires a specified number of inputs to progress.")]
[NodePath("Meta")]
public class PosScriptMeta_RequireInputs : PosScriptLogic
{
    int requiredInputs;
    int totalInputs = 0;

	/// <summary>
	/// With RequiredInputs 3, Out turns true on the third In call and stays true until Reset.
	/// </summary>
	public bool Out
    {
        get
        {
            return totalInputs >= requiredInputs;
        }
    }

	/// <summary>
	/// Clears the count and sets the threshold to 100 until the next In supplies one.
	/// </summary>
	public void Reset()
    {
        totalInputs = 0;
        requiredInputs = 100;
    }

    public void In([FriendlyName("Total Inputs Required", "The total number of required inputs.")] int RequiredInputs)
    {
        // The threshold is overwritten on every call, so the latest value supplied is the one
        // compared.
        requiredInputs = RequiredInputs;
        totalInputs++;
    }
}
