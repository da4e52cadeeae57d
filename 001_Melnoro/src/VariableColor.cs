/*
 * Holds one Color value with an id and a description, and has no behaviour.
 */
using UnityEngine;

public class VariableColor : MonoBehaviour
{
	public Color value;

	public string id;

	public string description;
}
