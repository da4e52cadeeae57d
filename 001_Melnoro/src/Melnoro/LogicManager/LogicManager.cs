using Melnoro.Ui;

namespace Melnoro.LogicManager
{
	/// <summary>
	/// Global access to the game's interface manager. It is null until GameSetup.Create has run.
	/// </summary>
	public static class LogicManager
	{
		public static IInterfaceManager InterfaceManager { get; set; }
	}
}
