namespace Melnoro.Ui
{
	/// <summary>
	/// The screen axis a designed GUI follows in PosUI.CalculateScalingMatrix; Auto picks the one
	/// that fits.
	/// </summary>
	public enum ScalingDirection
	{
		Auto,
		Horizontal,
		Vertical
	}
}
