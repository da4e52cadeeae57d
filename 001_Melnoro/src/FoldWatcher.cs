/*
 * Each frame, for every body part, reads one transform channel of its object and maps it linearly
 * from minRot..maxRot onto a 0..1 blend, clamped at both ends and inverted when reverse is set.
 * The result is written to the material float named blenderName on objMat's renderer.
 */
using UnityEngine;

[System.Serializable]
public class FoldWatcherSourceType
{
	public bool trnX = false;
	public bool trnY = false;
	public bool trnZ = false;
	public bool rotX = false;
	public bool rotZ = false;
	public bool rotY = true;
}

[System.Serializable]
public class FoldWatcherBodyPart
{
	public GameObject obj;
	public float minRot;
	public float maxRot;
	public string blenderName;
	public bool reverse = false;
	public FoldWatcherSourceType sourceType;
}

[AddComponentMenu("Bluefen Games/Camera/FoldWatcher")]
public class FoldWatcher : MonoBehaviour
{
	public GameObject objMat;
	public FoldWatcherBodyPart[] bodyParts;
	private int x;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
	{
	    x = 0;
		while (x < bodyParts.Length)
		{
			// Renderer.material gives objMat its own material instance, so the blend values do not
			// change other objects that share the material.
			objMat.GetComponent<Renderer>().material.SetFloat(bodyParts[x].blenderName,calculateBlend(bodyParts[x].obj, bodyParts[x].sourceType, bodyParts[x].minRot, bodyParts[x].maxRot, bodyParts[x].reverse));
			x++;
		}
	}
	
	float calculateBlend(GameObject inObj, FoldWatcherSourceType inSourceType, float inMinRot, float inMaxRot, bool inReversed)
	{
		float newBlend;
		float tmpSrc;
		
		// Only the first set flag counts, in the order trnX, trnY, trnZ, rotX, rotZ; with none of
		// these set, local Y rotation is used.
		if (inSourceType.trnX) {
			tmpSrc = inObj.transform.localPosition.x;
		} else if (inSourceType.trnY) {
			tmpSrc = inObj.transform.localPosition.y;
		} else if (inSourceType.trnZ) {
			tmpSrc = inObj.transform.localPosition.z;
		} else if (inSourceType.rotX) {
			// Euler angles read back in 0..360, so rotation limits must be given in that range.
			tmpSrc = inObj.transform.localEulerAngles.x;
		} else if (inSourceType.rotZ) {
			tmpSrc = inObj.transform.localEulerAngles.z;
		} else {
			tmpSrc = inObj.transform.localEulerAngles.y;
		}
		
		if (inReversed) {
			if (tmpSrc < inMinRot) {
				newBlend = 1;
			} else if (tmpSrc > inMaxRot) {
    		newBlend = 0;
			} else	{
				// For example, min 10, max 50 and value 40 give (40-10)/40 = 0.75, or 0.25 when
				// reversed.
				newBlend = (tmpSrc - inMinRot)/(inMaxRot-inMinRot);
				newBlend = 1-newBlend;
			}
		} else {
			if (tmpSrc < inMinRot) {
				newBlend = 0;
			} else if (tmpSrc > inMaxRot) {
				newBlend = 1;
			} else {
				newBlend = (tmpSrc - inMinRot)/(inMaxRot-inMinRot);
			}
		}

		return newBlend;
	}
}
