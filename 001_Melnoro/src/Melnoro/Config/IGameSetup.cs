using Melnoro.Ui;

namespace Melnoro.Config
{
	/// <summary>
	/// The game's own start-up choices. GameSetup.Create finds the one implementation by reflection.
	/// </summary>
	public interface IGameSetup
	{
		IInterfaceManager CreateInterfaceManager();
	}
}
