using System;
using UnityEngine;

[System.Serializable]
public class SerializableTransform {
	
	public Vector3 position; // The position of the transform in world space
	public Quaternion rotation; // The rotation of the transform expressed as a Quaternion
	public Vector3 localScale; // The scale of the transform relative to the GameObjects parent
	/// <summary>
	/// This holds a live Transform reference, so it is only valid while that object exists.
	/// </summary>
	public Transform parent; // The parent of the Transform.
}
