/*
 * Each frame, projects the tracking points to viewport coordinates and writes them into a material
 * on objMat. Without averageValue, every point goes to a vector property named textureName plus
 * its index. With averageValue set, only the first two points are read. The first point's position
 * and a signed angle between the two points are then sent to the shader.
 */
using System.Collections.Generic;
using UnityEngine;

public class TexturePointTracker : MonoBehaviour
{
	public GameObject objMat;

	public int materialNum;

	public string textureName;

	public List<GameObject> trackingPoints;

	public Vector3 screenPos;

	public bool averageValue;

	public Vector3 midPos;

	public Vector3 pos1;

	public Vector3 pos2;

	public float rot1;

	public float rotationOffset;

	public float hyp;

	public float xtot;

	public float angle;

	public float multiplyScale = 1f;

	private int x;

	private void Start()
	{
	}

	private void Update()
	{
		if (!averageValue)
		{
			for (x = 0; x < trackingPoints.Count; x++)
			{
				screenPos = Camera.main.WorldToViewportPoint(trackingPoints[x].transform.position);
				objMat.GetComponent<Renderer>().materials[materialNum].SetVector(textureName + x, new Vector4(screenPos.x, screenPos.y, screenPos.z, 2f));
			}
			return;
		}
		pos1 = Camera.main.WorldToViewportPoint(trackingPoints[0].transform.position);
		pos2 = Camera.main.WorldToViewportPoint(trackingPoints[1].transform.position);
		// Zeroing z keeps the angle in the viewport plane.
		pos1.z = 0f;
		pos2.z = 0f;
		// Example: with pos2 directly to the right of pos1, getAngle2 gives -90, which is then
		// scaled by multiplyScale and shifted by rotationOffset.
		rot1 = getAngle2(pos1, pos2) * multiplyScale + rotationOffset;
		objMat.GetComponent<Renderer>().materials[materialNum].SetFloat("_RotationAngle", rot1);
		objMat.GetComponent<Renderer>().materials[materialNum].SetVector(textureName + "0", new Vector4(pos1.x, pos1.y, -2f, -2f));
	}

	/// <summary>
	/// Returns the angle in degrees between up and pos2 - pos1, signed by Dot with left, which is
	/// (-1,0,0). Mathf.Sign of zero is 1, so a straight up or down direction counts as positive.
	/// </summary>
	private float getAngle2(Vector3 pos1, Vector3 pos2)
	{
		Vector3 up = new Vector3(0f, 1f, 0f);
		Vector3 left = Vector3.Cross(new Vector3(0f, 0f, 1f), up);
		Vector3 from = pos2 - pos1;
		float angle = Vector3.Angle(from, up);
		float side = Mathf.Sign(Vector3.Dot(from, left));
		return side * angle;
	}
}
