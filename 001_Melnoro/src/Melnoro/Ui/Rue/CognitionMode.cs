namespace Melnoro.Ui.Rue
{
	/// <summary>
	/// The cognition bar's mode. None (also spelt Default, Selection and NORMAL by its users) is
	/// normal play; NoPowerSelected is cognition entered with no power chosen yet.
	/// </summary>
	public enum CognitionMode
	{
		None = 0,
		NoPowerSelected,
		PostCognition,
		PreCognition,
		Projection,
		Regression,
		Synergy,

		Default = None,
		Selection = None,
		NORMAL = None
	}
}
