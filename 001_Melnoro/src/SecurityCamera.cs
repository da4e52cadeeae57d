using UnityEngine;

/// <summary>
/// Marks a security-camera view: the menu bar's commentary mode leaves the filters of such a main
/// camera alone.
/// </summary>
public class SecurityCamera : MonoBehaviour
{
}
