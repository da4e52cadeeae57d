/*
 * Empty MonoBehaviourGUI subclass adding nothing to its base.
 */
using UnityEngine;


namespace Prime31
{
	public class GameCenterGUIManager : MonoBehaviourGUI
	{
	}
}
