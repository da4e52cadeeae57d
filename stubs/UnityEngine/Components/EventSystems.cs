// Part of the engine stand-in: the uGUI event system types (handlers are called by the game or tests; no raycasting).
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour
	{
	}

	/// <summary>No event system is ever added, so there is no current one.</summary>
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get { return null; } }
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public bool used { get; private set; }
		public void Use() { used = true; }
	}
}
