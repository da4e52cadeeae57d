using UnityEngine;

/// <summary>
/// Used to set audio volumes via the preference / options screen.
/// PosPrefsManager Stores all audio volume preferences.
/// </summary>
[AddComponentMenu("Harbor Games/Audio/Music Volume Setter")]
public class MusicVolumeSetter : VolumeSetter {

    public override void UpdateAudioVolume() {
        // Volume comes from PosPrefsManager; this subclass only chooses the music value.
        CurrentAudioVolume = PosPrefsManager.GetFullMusicVolume();
    }
}
