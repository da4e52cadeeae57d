/*
 * Holds one bool value with an id and a description, and has no behaviour.
 */
using UnityEngine;

public class VariableBool : MonoBehaviour
{
	public bool value;

	public string id;

	public string description;
}
