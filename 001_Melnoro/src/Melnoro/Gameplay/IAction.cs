namespace Melnoro.Gameplay
{
	/// <summary>
	/// A named callback that an interface element stores and triggers on a player action (a
	/// subroutine body or return, an inventory look/hand/combine, a cognition power, a topic).
	/// </summary>
	public interface IAction
	{
		/// <summary>
		/// Shown or matched by the element, e.g. the topic text or the action wheel cursor name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The name the script knows the action by, e.g. the action wheel icon name.
		/// </summary>
		string ScriptName { get; }

		void Trigger();
	}
}
