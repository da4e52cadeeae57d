/*
 * Holds one float value with an id and a description, and has no behaviour.
 */
using UnityEngine;

public class VariableFloat : MonoBehaviour
{
	public float value;

	public string id;

	public string description;
}
