using UnityEngine;

/// <summary>
/// Opens the character's mouth while its voice source plays a line. The mouth weight goes toward
/// the voice level times volume and follows it at mouthBlendSpeed per second; it is laid on the
/// Animation state named mouthState, if one is given. LipsyncEvent changes volume and
/// mouthBlendSpeed for a scene.
/// </summary>
public class Lipsync : MonoBehaviour {
	public float volume = 10f;
	public float mouthBlendSpeed = 10f;
	/// <summary>The mouth-open clip's state on this object's Animation; empty for none.</summary>
	public string mouthState = string.Empty;

	AudioSource voiceSource;
	/// <summary>The line the voice source is playing, null when silent.</summary>
	AudioClip currentLine;
	float mouthWeight;

	void Start()
	{
		CharacterProperties properties = GetComponent<CharacterProperties>();
		if (properties != null)
			voiceSource = properties.voiceAudioSource;
		if (voiceSource == null)
			voiceSource = GetComponent<AudioSource>();
	}

	void LateUpdate()
	{
		bool speaking = voiceSource != null && voiceSource.isPlaying && voiceSource.clip != null;
		AudioClip line = speaking ? voiceSource.clip : null;
		if (line != currentLine)
		{
			// A new line (or silence) starts from a closed mouth.
			currentLine = line;
			mouthWeight = 0f;
		}

		// The stand-in has no sample data, so the voice level is the source volume; it is scaled
		// so that the default volume of 10 opens the mouth fully at full voice.
		float target = speaking ? Mathf.Clamp01(voiceSource.volume * volume * 0.1f) : 0f;
		mouthWeight = Mathf.MoveTowards(mouthWeight, target, mouthBlendSpeed * Time.deltaTime);

		Animation anim = GetComponent<Animation>();
		if (anim != null && !string.IsNullOrEmpty(mouthState) && anim[mouthState] != null)
		{
			anim[mouthState].enabled = mouthWeight > 0f;
			anim[mouthState].weight = mouthWeight;
		}
	}
}
