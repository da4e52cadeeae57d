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

/// <summary>
/// The player's walk controller: the NPC controller plus the floor click. A left press on the
/// scene that no GUI layer used and no hotspot takes walks the player to the clicked point.
/// </summary>
[AddComponentMenu("Contoso Games/Locomotion/Click Character Controller")]
public class ClickCharacterNavMeshController : NPCNavMeshController
{
	/// <summary>
	/// How far the character moved during the last frame; non-zero while a walk moves it.
	/// </summary>
	public float distanceChanged;

	private Vector3 lastPosition;
	private bool lastPositionSet = false;

	/// <summary>
	/// Start and Update stay those of NPCNavMeshController; the moved distance is taken here.
	/// </summary>
	void LateUpdate()
	{
		if (lastPositionSet)
			distanceChanged = Vector3.Distance(lastPosition, transform.position);
		lastPosition = transform.position;
		lastPositionSet = true;
	}

	/// <summary>
	/// Reads a left press in the GUI pass; a press a GUI layer used arrives as Used and is ignored.
	/// </summary>
	void OnGUI()
	{
		if (!PosGuiLayers.IsLeftMouseDown(true))
			return;

		// The same values the interface manager stores, so the order of the two OnGUI calls does
		// not matter to the walk/run toggle.
		PosGuiLayers.ClickCount = Event.current.clickCount;
		PosGuiLayers.clickedPos = Input.mousePosition;

		if (!PosGuiLayers.IsNotPaused() || PosGuiLayers.IsBusy || PosGuiLayers.NoWalking)
			return;

		Ray ray = Camera.main.ScreenPointToRay(PosGuiLayers.clickedPos);
		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit, Camera.main.farClipPlane, Camera.main.cullingMask & ~(1 << LayerMask.NameToLayer("Ignore Raycast"))))
			return;

		// A hotspot takes the click itself through PosGuiLayers.ClickUpdate.
		if (hit.transform.GetComponent<PosClickableObject>() != null)
			return;

		Vector3 destination = hit.point;
		NavMeshHit navHit;
		clickLocationValid = NavMesh.SamplePosition(hit.point, out navHit, 1.0f, NavMesh.AllAreas);
		if (clickLocationValid)
			destination = navHit.position;
		else if (!allowClickingOutsideWalkingArea)
			return;

		// The click probe marks the accepted click point.
		if (clickXaitProbeObj)
			clickXaitProbeObj.transform.position = destination;

		// Single click walks, a double click runs: the watcher sets the speed before the walk.
		GetComponent<CharacterWatcher>().WalkCharacter();

		startWalkEvent(destination);
	}
}
