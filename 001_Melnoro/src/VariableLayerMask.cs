/*
 * Holds a layer mask value labelled by an id and a description, with no behaviour.
 */
using UnityEngine;

public class VariableLayerMask : MonoBehaviour {
	public string id;
	public string description;
	public LayerMask value;
}
