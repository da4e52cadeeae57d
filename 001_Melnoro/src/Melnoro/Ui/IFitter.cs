using UnityEngine;

namespace Melnoro.Ui
{
	/// <summary>
	/// Fits the interface, designed for PosUiFitter.targetResolution, to the screen.
	/// </summary>
	public interface IFitter
	{
		bool IsResolutionChanged();

		/// <summary>
		/// The screen area the interface is drawn in.
		/// </summary>
		Rect GetGUIRect();

		float GetXScaleFactor();

		float GetYScaleFactor();

		float GetScaleFactor();
	}
}
