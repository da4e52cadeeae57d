/*
 * Holds one AnimationCurve value with an id and a description, and has no behaviour.
 */
using UnityEngine;

public class VariableAnimationCurve : MonoBehaviour
{
	public AnimationCurve value;

	public string id;

	public string description;
}
