/*
 * Each frame, orbits this object around a vertical axis through a target. The target is
 * targetObject, or, with useTargetFootSteps, the left or right foot chosen by LegAnimator's
 * currentActiveFoot.
 */
using UnityEngine;

public class TurnAroundPivot : MonoBehaviour
{
	public bool turnActive;

	public float speed = 1f;

	public GameObject targetObject;

	public bool useTargetFootSteps;

	public GameObject targetFootLeft;

	public GameObject targetFootRight;

	public int currentFoot;

	public float stepCount;

	private GameObject finalTargetObject;

	private void Start()
	{
	}

	private void Update()
	{
		currentFoot = GetComponent<LegAnimator>().currentActiveFoot;
		if (useTargetFootSteps)
		{
			if (currentFoot == 0)
			{
				finalTargetObject = targetFootLeft;
			}
			else
			{
				finalTargetObject = targetFootRight;
			}
		}
		else
		{
			finalTargetObject = targetObject;
		}
		if (turnActive && finalTargetObject)
		{
			// Turns at 20 degrees per second times speed, and does nothing while turnActive is
			// false or the chosen target is missing.
			base.transform.RotateAround(finalTargetObject.transform.position, Vector3.up, 20f * Time.deltaTime * speed);
		}
	}
}
