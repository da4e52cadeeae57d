/*
 * Animates material textures by swapping them from a clock. With useTrackingJoint on, the clock
 * advances only in frames where the joint's local y rotation changed by more than
 * minMovemementThreshold degrees since the last frame. Otherwise it runs with real time. Each
 * group turns the clock into a frame index and sets its texture only when that index changes.
 */
using UnityEngine;

public class TextureAnimator : MonoBehaviour {

	public TextureAnimatorGroup[] textureGroup;
	public float currentTime = 0.0f;
	public float maxTime = 500.0f;
	public GameObject trackingJoint;
	public Vector3 previousRotation;
	public float movementFactor = 0.0f;
	private int x;
	
	public bool useTrackingJoint = true;
	public float minMovemementThreshold = 1.0f;

	// Use this for initialization
	void Start () {
		if (useTrackingJoint)
			previousRotation = trackingJoint.transform.localEulerAngles;
	}

	// Update is called once per frame
	void Update () {
		
		if (useTrackingJoint) {
			// Euler y is compared as raw numbers, so going from 359 to 1 counts as a change of
			// 358.
			if (Mathf.Abs(previousRotation.y - trackingJoint.transform.localEulerAngles.y) > minMovemementThreshold)
				movementFactor = 1.0f;
			else
				movementFactor = 0.0f;
		}
		else {
			movementFactor = 1.0f;
		}
		currentTime += Time.deltaTime * movementFactor;
	
		// Subtracting keeps the leftover time: 500.2 becomes 0.2.
		if (currentTime >= maxTime) {
			currentTime -= maxTime;
		}

		for(x = 0; x < textureGroup.Length; x++) {
			textureGroup[x].currentFrame = currentTime * textureGroup[x].frameRate;
			// Frame index is the frame count modulo the texture count: at 2 s and 12 fps the count
			// is 24, and with 10 textures the index is 4.
			textureGroup[x].currentFrameCounter = (int)(textureGroup[x].currentFrame % textureGroup[x].animTextures.Length);

			if(textureGroup[x].currentFrameCounter != textureGroup[x].previousFrameCounter) {
				textureGroup[x].objMat.GetComponent<Renderer>().materials[textureGroup[x].materialNum].SetTexture(textureGroup[x].textureName, textureGroup[x].animTextures[textureGroup[x].currentFrameCounter]);
				textureGroup[x].previousFrameCounter = textureGroup[x].currentFrameCounter;
				// The frame index also goes to the shader's _VertexAmount, in steps of 0.0001.
				textureGroup[x].objMat.GetComponent<Renderer>().materials[textureGroup[x].materialNum].SetFloat("_VertexAmount", textureGroup[x].currentFrameCounter * 0.0001f);
			}
		}
	
		if (useTrackingJoint)
			previousRotation = trackingJoint.transform.localEulerAngles;

	}
}
