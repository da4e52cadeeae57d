// Stand-ins for camera image effects (global namespace): GrayscaleEffect, NoiseEffect,
// DepthOfField34 and MotionBlur from the old Standard Assets, and DesaturateEffect. They render
// nothing; they keep the fields the game sets, and enabled.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
	public Shader shader;
	public Texture textureRamp;
	public float rampOffset;
}

public class NoiseEffect : MonoBehaviour
{
	public Shader shaderRGB;
	public Shader shaderYUV;
	public Texture grainTexture;
	public Texture scratchTexture;
}

public class DesaturateEffect : MonoBehaviour
{
	public Shader shader;
	public float desaturateAmount;
	public Texture textureRamp;
	public float rampOffsetR;
	public float rampOffsetG;
	public float rampOffsetB;
}

public class DepthOfField34 : MonoBehaviour
{
}

public class MotionBlur : MonoBehaviour
{
}
