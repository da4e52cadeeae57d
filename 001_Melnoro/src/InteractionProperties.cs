using UnityEngine;

/// <summary>
/// Holds the subtitle range settings for an interaction and runs no logic of its own.
/// </summary>
[AddComponentMenu("Sample Studio/Components/Interaction Properties")]
public class InteractionProperties : MonoBehaviour {

    public GameObject subtitleSensor;
    public GameObject subtitleTarget;
    
    // NOTE: both sensor and target need to be in range - will measure on 2D plane, like...forward/back and left/right
    public float subtitleMaxRange = 1000.0f; // max distance allowed for subtitles to play

}
