/*
 * Gives each listed character a blob shadow loaded from Resources under DynamicLoad/Effects,
 * parents it to the character, and uses ConstraintFollow to make it follow a tracking child on X
 * and Z. Start creates shadows for the entries already in objectList. addCharacter appends a new
 * character at runtime and creates its shadow. No shadow is created while blobShadowsOn is false.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ShadowPlaneManagerCharacter
{
	public GameObject characterObject;

	public GameObject trackingObject;

	public GameObject shadowObject;
}
public class ShadowPlaneManager : MonoBehaviour
{
	public bool mute;

	public List<ShadowPlaneManagerCharacter> objectList;

	public bool blobShadowsOn;

	public string blobShadowPath;

	public float verticalOffset;

	private int y;

	public void Reload()
	{
	}

	private void Start()
	{
		for (y = 0; y < objectList.Count; y++)
		{
			createShadow(y, blobShadowPath);
		}
	}

	private void LateUpdate()
	{
	}

	/// <summary>
	/// A character already in objectList is skipped. An empty or null inShadowPath falls back to
	/// blobShadowPath.
	/// </summary>
	public void addCharacter(GameObject inCharacter, string inTrackingObject, string inShadowPath)
	{
		bool alreadyListed = false;
		string shadowPath = blobShadowPath;
		for (int i = 0; i < objectList.Count; i++)
		{
			if (objectList[i].characterObject == inCharacter)
			{
				alreadyListed = true;
			}
		}
		if (!alreadyListed)
		{
			ShadowPlaneManagerCharacter shadowPlaneManagerCharacter = new ShadowPlaneManagerCharacter();
			shadowPlaneManagerCharacter.characterObject = inCharacter;
			Transform[] componentsInChildren = inCharacter.GetComponentsInChildren<Transform>();
			foreach (Transform transform in componentsInChildren)
			{
				// The search includes the character's own root transform, and when several
				// transforms share the name, the last one found is used.
				if (transform.name.Equals(inTrackingObject))
				{
					shadowPlaneManagerCharacter.trackingObject = transform.transform.gameObject;
				}
			}
			if (inShadowPath != null && !inShadowPath.Equals(string.Empty))
			{
				shadowPath = inShadowPath;
			}
			objectList.Add(shadowPlaneManagerCharacter);
			// The new entry is the last element, so its index is Count - 1.
			createShadow(objectList.Count - 1, shadowPath);
		}
	}

	private void createShadow(int x, string inShadowPath)
	{
		if (!blobShadowsOn)
		{
			return;
		}
		objectList[x].shadowObject = Object.Instantiate(Resources.Load("DynamicLoad/Effects/" + inShadowPath), new Vector3(-9000f, -9000f, -9000f), Quaternion.identity) as GameObject;
		if (objectList[x].shadowObject != null)
		{
			objectList[x].shadowObject.name = "BlobShadow_" + objectList[x].characterObject.name;
			// The position is set before parenting, and assigning transform.parent keeps that
			// world position.
			objectList[x].shadowObject.transform.position = objectList[x].characterObject.transform.localPosition + new Vector3(0f, verticalOffset, 0f);
			objectList[x].shadowObject.transform.parent = objectList[x].characterObject.transform;
			if (objectList[x].shadowObject.GetComponent<ConstraintFollow>() == null)
			{
				objectList[x].shadowObject.AddComponent<ConstraintFollow>();
			}
			// If no child matched the tracking name, obj1 is set to null.
			objectList[x].shadowObject.GetComponent<ConstraintFollow>().obj1 = objectList[x].trackingObject;
			objectList[x].shadowObject.GetComponent<ConstraintFollow>().followX = true;
			objectList[x].shadowObject.GetComponent<ConstraintFollow>().followZ = true;
		}
	}
}
