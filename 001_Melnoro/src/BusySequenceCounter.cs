/*
 * Component with no state or behavior; its constructor does nothing.
 */
using UnityEngine;

[AddComponentMenu("Contoso Games/Common/Busy Sequence Counter")]
public class BusySequenceCounter : MonoBehaviour
{
	public BusySequenceCounter ()
	{
		}
}
