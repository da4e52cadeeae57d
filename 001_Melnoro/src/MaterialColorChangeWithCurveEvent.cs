using UnityEngine;

[System.Serializable]
public class MaterialColorChangeWithCurveEventTarget
{
	public GameObject target;
	public string targetName;
	public GameObject parentObj;
	public string parentObjName;
}

[System.Serializable]
public class MaterialColorChangeWithCurveMaterialList
{
	public Material[] mats;
}

/// <summary>
/// Per-material colour blend. startColor and newColor are hidden from the inspector.
/// </summary>
[System.Serializable]
public class MaterialColorChangeWithCurveEventMaterial
{
	public bool useMaterialChange = false;
	public int materialIndex = 0;
	public Color endColor;
	public bool useGlobalEndColor;
	public bool useBlendCurve = false;
	public bool useGlobalBlendCurve;
	/// <summary>
	/// The default curve eases from 0 to 1 over an input of 0 to 1.
	/// </summary>
	public AnimationCurve blendCurve = AnimationCurve.EaseInOut(0.0f,0.0f,1.0f,1.0f);
	public int multipleTargetListIndex = 0;
	
	[HideInInspector]
	public Color startColor;
	[HideInInspector]
	public Color newColor;
}
