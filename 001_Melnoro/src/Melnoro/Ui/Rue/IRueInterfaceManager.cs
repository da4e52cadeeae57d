namespace Melnoro.Ui.Rue
{
	/// <summary>
	/// The Rue interface: the base elements plus the cognition bar, phone, bonus screens and action
	/// wheel.
	/// </summary>
	public interface IRueInterfaceManager : IInterfaceManager
	{
		IActionWheel ActionWheel { get; }

		ICognitionBar CognitionBar { get; }

		ICellphone Cellphone { get; }

		IBonusContent BonusContent { get; }

		IBonusVideo BonusVideo { get; }
	}
}
