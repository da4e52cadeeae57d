using UnityEngine;

namespace Melnoro.Ui
{
	/// <summary>
	/// Fades the whole screen to a colour (FadeOut) and back (FadeIn).
	/// </summary>
	public interface IScreenFader
	{
		void FadeOut();

		void FadeOut(float durationInSeconds);

		void FadeIn(Color color, float durationInSeconds);

		void FadeOut(Color color, float durationInSeconds);

		void FadeIn(Color color, float durationInSeconds, float maxAlpha);

		void FadeOut(Color color, float durationInSeconds, float maxAlpha);

		bool IsFadedIn();

		bool IsFadedOut();

		bool IsFadingOut();
	}
}
