using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// One named motion group and its speed settings, editable in the inspector.
/// </summary>
[System.Serializable]
public class ClickCharacterNavMeshControllerMotionGroup
{
    public string name;
    public List<ClickCharacterNavMeshControllerMotionGroupSpeed> speedList;
}

/// <summary>
/// One speed entry; range and turnSpeedMultiplier default to 5 and 1.
/// </summary>
[System.Serializable]
public class ClickCharacterNavMeshControllerMotionGroupSpeed
{
    public float speed;
    public bool useAsDefault;
    public float range = 5;
    public float turnSpeedMultiplier = 1;
}
