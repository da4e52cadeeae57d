/*
 * Sets CurrentAudioVolume from PosPrefsManager's full voices volume whenever the volume update
 * runs.
 */
using UnityEngine;

[AddComponentMenu("ZallaVia/Audio/Voices Volume Setter")]
public class VoicesVolumeSetter : VolumeSetter
{
	public override void UpdateAudioVolume()
	{
		CurrentAudioVolume = PosPrefsManager.GetFullVoicesVolume();
	}
}
