/*
 * Serializable record of a material slot, a texture property name, the animation frames, the frame
 * rate and the frame-tracking counters.
 */
using UnityEngine;

[System.Serializable]
public class TextureAnimatorGroup
{
	public GameObject objMat;

	public int materialNum;

	public string textureName;

	public Texture[] animTextures;

	public int frameRate;

	public float currentFrame;

	public int currentFrameCounter;

	public int previousFrameCounter;
}
