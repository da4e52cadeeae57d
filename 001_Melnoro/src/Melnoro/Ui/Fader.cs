using UnityEngine;

namespace Melnoro.Ui
{
	/// <summary>
	/// Fades a GUI layer in and out over a fixed time. SetupAlpha, at the top of OnGUI, steps the
	/// alpha and tints GUI.color with it; ResetAlpha, after drawing, puts the colour back.
	/// </summary>
	public class Fader
	{
		private readonly float seconds;
		private float alpha;
		private bool showing;
		private float lastTime;
		private Color savedColor;

		public Fader(float seconds)
		{
			this.seconds = seconds;
		}

		/// <summary>
		/// True from Hide until the next Show, also while the alpha is still falling.
		/// </summary>
		public bool Hiding
		{
			get { return !showing; }
		}

		public void Show()
		{
			showing = true;
		}

		public void Hide()
		{
			showing = false;
		}

		/// <summary>
		/// OnGUI runs several passes a frame, so the alpha moves by the time since the last call.
		/// Returns whether anything is visible to draw.
		/// </summary>
		public bool SetupAlpha()
		{
			float now = Time.realtimeSinceStartup;
			float step = (now - lastTime) / seconds;
			lastTime = now;
			alpha = Mathf.Clamp01(alpha + (showing ? step : -step));

			savedColor = GUI.color;
			if (alpha <= 0f)
			{
				return false;
			}
			GUI.color = new Color(savedColor.r, savedColor.g, savedColor.b, savedColor.a * alpha);
			return true;
		}

		public void ResetAlpha()
		{
			GUI.color = savedColor;
		}
	}
}
