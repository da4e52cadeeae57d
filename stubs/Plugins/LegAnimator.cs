// Stand-in for LegAnimator, the Locomotion System component (global namespace) that animates legs
// and feet. It animates nothing and keeps the fields the game reads and sets.
using UnityEngine;

public class LegAnimator : MonoBehaviour
{
	/// <summary>
	/// The foot on the ground: 0 is the left foot.
	/// </summary>
	public int currentActiveFoot;

	public bool enableLegParking;
}
