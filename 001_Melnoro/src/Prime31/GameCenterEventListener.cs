/*
 * Empty Unity MonoBehaviour; attaching it adds no behavior.
 */
using UnityEngine;


namespace Prime31
{
	public class GameCenterEventListener : MonoBehaviour
	{
	}
}
