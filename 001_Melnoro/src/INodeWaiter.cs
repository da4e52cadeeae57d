/// <summary>
/// What a WaitAction drives: each check returns true once the wait is over.
/// </summary>
public interface INodeWaiter
{
	void Init(WaitAction waitAction);

	bool CheckTime(float totalTime);

	bool CheckOnUpdate();

	bool CheckTrigger(string trigger);
}
