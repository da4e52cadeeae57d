// Part of the engine stand-in: the namespace UnityEngine.Events, which HintPageRevealAnswerEvent names in a using; nothing adds listeners.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
