/*
 * Stores a single Text string as a component field and has no behaviour of its own.
 */
using UnityEngine;

public class StringContainer : MonoBehaviour
{
	public string Text;
}
