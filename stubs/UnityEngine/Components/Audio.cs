// Part of the engine stand-in: audio sources, clips (length read from the WAV header), listener and mixers.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
	/// <summary>Keeps the values set on its exposed parameters.</summary>
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		/// <summary>False for a parameter never set.</summary>
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}

		/// <summary>A clip from a file's bytes: a WAV header gives frequency and samples; an empty or
		/// other file gives a clip of length 0.</summary>
		internal static AudioClip FromFile(string name, byte[] data)
		{
			var clip = new AudioClip { name = name };
			if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE") return clip;
			int blockAlign = 0, frequency = 44100, samples = 0;
			for (int pos = 12; pos + 8 <= data.Length;)
			{
				string id = Encoding.ASCII.GetString(data, pos, 4);
				int size = BitConverter.ToInt32(data, pos + 4);
				if (id == "fmt " && pos + 22 <= data.Length)
				{
					frequency = Math.Max(1, BitConverter.ToInt32(data, pos + 12));
					blockAlign = BitConverter.ToInt16(data, pos + 20);
				}
				else if (id == "data")
				{
					int bytes = Math.Min(size < 0 ? int.MaxValue : size, data.Length - pos - 8);
					if (blockAlign > 0) samples = bytes / blockAlign;
				}
				if (size < 0) break;
				pos += 8 + size + (size & 1);
			}
			clip.length = (float)samples / frequency;
			return clip;
		}
	}

	/// <summary>Plays nothing; it keeps its settings and its play position, which advances with time.</summary>
	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float oneShotLeft;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;

		float timeValue;
		/// <summary>Play position in seconds, within the clip.</summary>
		public float time { get { return timeValue; } set { timeValue = clip != null ? Mathf.Clamp(value, 0f, clip.length) : Math.Max(0f, value); } }
		public bool isPlaying { get { return playing || oneShotLeft > 0f; } }

		/// <summary>Starts the clip from its current position; a source already playing starts over.</summary>
		public void Play() { if (playing && !paused) timeValue = 0f; playing = clip != null; paused = false; }
		public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) oneShotLeft = Math.Max(oneShotLeft, oneShot.length / Math.Max(0.01f, Math.Abs(pitch))); }
		public void Stop() { playing = false; paused = false; timeValue = 0f; oneShotLeft = 0f; }
		public void Pause() { if (playing) { playing = false; paused = true; } }
		public void UnPause() { if (paused) { paused = false; playing = true; } }

		void OnEnable() { if (playOnAwake && clip != null && !playing) Play(); }
		void OnDisable() { Stop(); }

		void Update()
		{
			float dt = Time.unscaledDeltaTime;
			if (oneShotLeft > 0f) oneShotLeft = Math.Max(0f, oneShotLeft - dt);
			if (!playing) return;
			float len = clip != null ? clip.length : 0f;
			timeValue += dt * pitch;
			if (timeValue >= len || timeValue < 0f)
			{
				if (loop && len > 0f) timeValue = Mathf.Repeat(timeValue, len);
				else if (!loop) { playing = false; timeValue = 0f; }
				else timeValue = 0f;
			}
		}
	}

	public class AudioListener : Behaviour
	{
	}
}
