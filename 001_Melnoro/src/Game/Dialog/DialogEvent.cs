using System;
using UnityEngine;
using Melnoro.LogicManager;

namespace Game.Dialog
{
	/// <summary>
	/// A voice line on a sequence's timeline, made from the prefab Events/DialogEvent by
	/// Sequence.AddDialogEvent. Play speaks the line's clip from PosSpeechMap and shows the caption
	/// "speaker: text"; a click skips ahead to the next line. Stop and Rewind silence the clip and
	/// hide the caption.
	/// </summary>
	public class DialogEvent : GameEvent
	{
		// Public member data
		public Guid lineUUID;
		public string lineID;
		public string speakerName = "";

		// Private member data
		private AudioSource source;
		private GameObject eventListener;
		private bool captionVisible = false;

		#region Event Functions
		/// <summary>
		/// Called after the import tool set lineUUID, lineID and speakerName: a line with a recording
		/// becomes as long as its clip.
		/// </summary>
		public void UpdateImported()
		{
			AudioClip clip = PosSpeechMap.GetAudio(lineID);
			if (clip != null)
			{
				duration = TimeSpan.FromSeconds(clip.length);
			}
		}

		/// <summary>
		/// A line with a recording takes the clip's length as its duration, so the sequence
		/// stretches for it (Sequence.FixTime). Resuming after a pause continues the clip.
		/// </summary>
		public override void Play()
		{
			if (isPaused)
			{
				if (source != null)
				{
					source.UnPause();
				}
				base.Play();
				return;
			}

			// A second Play without a Stop starts the line afresh instead of stacking listeners.
			EndLine();

			// A line starting ends any skip in progress, so it is heard.
			if (PosGuiLayers.SkippingGameEvent)
				PosGuiLayers.SkippingGameEvent = false;

			AudioClip clip = PosSpeechMap.GetAudio(lineID);
			if (clip != null)
			{
				if (source == null)
				{
					source = GetComponent<AudioSource>();
					if (source == null)
						source = gameObject.AddComponent<AudioSource>();
				}
				source.playOnAwake = false;
				source.loop = false;
				source.clip = clip;
				source.volume = PosPrefsManager.GetFullVoicesVolume();
				source.Play();
				duration = TimeSpan.FromSeconds(clip.length);
			}

			// The caption follows the subtitle option, but a line without a recording is always
			// shown, since the text is then all there is.
			if (clip == null || PosPrefsManager.GetGameplaySubtitles())
			{
				string text = PosTranslator.GetValue(lineID, lineID + " Is Missing").Trim();
				if (text.Length > 0)
				{
					if (!string.IsNullOrEmpty(speakerName))
						text = speakerName + ": " + text;
					LogicManager.InterfaceManager.Caption.Display(lineID, text, Color.white, false, TextAnchor.LowerCenter);
					captionVisible = true;
				}
			}

			// A click fast-forwards to this line's end, or to the next line if it starts earlier
			// (Sequence.Update ends the skip there). Needs the parent to be the Sequence.
			eventListener = LogicManager.InterfaceManager.AddEventListener(() =>
			{
				if (this.isPlaying && !PosGuiLayers.SkippingGameEvent)
				{
					transform.parent.GetComponent<Sequence>().NotifySkippingOccurred(this);
					PosGuiLayers.SkippingGameEvent = true;
					return true;
				}
				return false;
			});

			base.Play();
		}

		public override void Pause()
		{
			if (source != null)
			{
				source.Pause();
			}
			base.Pause();
		}

		/// <summary>
		/// Ends a skip that is still running, as SubtitleEvent does.
		/// </summary>
		public override void Stop()
		{
			if (PosGuiLayers.SkippingGameEvent)
				PosGuiLayers.SkippingGameEvent = false;

			EndLine();
			base.Stop();
		}

		public override void Rewind()
		{
			EndLine();
			base.Rewind();
		}
		#endregion

		/// <summary>
		/// Silences the clip, hides this line's caption and drops the skip listener.
		/// </summary>
		private void EndLine()
		{
			if (source != null)
			{
				source.Stop();
			}
			if (captionVisible)
			{
				LogicManager.InterfaceManager.Caption.Hide(lineID);
				captionVisible = false;
			}
			if (eventListener != null)
			{
				Destroy(eventListener);
				eventListener = null;
			}
		}
	}
}
