/*
 * Sets a volume on every physics step: on the mixer's Master parameter in decibels if a mixer is
 * set, otherwise on this object's AudioSource. The level is CurrentAudioVolume times
 * FadeMultiplier, and the virtual UpdateAudioVolume sets the base to 1 here.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class VolumeSetter : MonoBehaviour
{
	public bool Mute;
	public AudioMixer audioMixer;
	public float minDB;
	public float maxDB;
	protected float CurrentAudioVolume;
	public float FadeMultiplier = 1f;

	private AudioSource audioSource;

	public void Start ()
	{
		audioSource = gameObject.GetComponent<AudioSource>();
		UpdateAudioVolume();
	}
	
	public void FixedUpdate ()
	{
		if (audioMixer != null)
		{
			if(Mute) {
				// A muted mixer goes to the bottom of the dB range, where a level of 0 goes.
				audioMixer.SetFloat("Master", minDB);
			}
			else {
				// Linear map of the level onto minDB..maxDB: with -80 and 0, a level of 0.5 gives
				// -40 dB.
				audioMixer.SetFloat("Master", (CurrentAudioVolume * FadeMultiplier) * (maxDB - minDB) + minDB);
			}
		}
		else if (audioSource != null)
		{
			if(Mute) {
				audioSource.volume = 0;
			}
			else {
				audioSource.volume = (CurrentAudioVolume * FadeMultiplier);
			}
		}
	}

	public virtual void UpdateAudioVolume() 
	{
        CurrentAudioVolume = 1.0f;
	}
}
