/*
 * Holds one int value with an id and a description, and has no behaviour.
 */
using UnityEngine;

public class VariableInt : MonoBehaviour
{
	public int value;

	public string id;

	public string description;
}
