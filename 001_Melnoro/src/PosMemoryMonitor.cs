/*
 * Draws free and total process memory as a label, rebuilding the text only once every 21 frames
 * while resizing it to the current UI scale on each GUI pass.
 */
using Melnoro.Utilities;
using UnityEngine;

public class PosMemoryMonitor : MonoBehaviour
{
	protected Vector2 memRect;

	protected GUIContent memContent;

	protected GUIStyle memStyle;

	protected int count;

	public void Update()
	{
		count++;
		if (count > 20)
		{
			memContent = null;
			count = 0;
		}
	}

	public void OnGUI()
	{
		if (memContent == null)
		{
			memStyle = new GUIStyle(GUI.skin.label);
			memContent = new GUIContent(string.Concat(MemoryManager.FreeMemory, " / ", MemoryManager.TotalMemory));
		}
		float scaleFactor = PosUiFitter.GetScaleFactor();
		memStyle.fontSize = Mathf.FloorToInt(40f * scaleFactor);
		memRect = memStyle.CalcSize(memContent);
		// Centered on one third of the screen width and raised 40 scaled units above the bottom
		// edge.
		GUI.Label(new Rect((float)Screen.width / 3f - memRect.x / 2f, (float)Screen.height - memRect.y - 40f * scaleFactor, memRect.x, memRect.y), memContent, memStyle);
	}
}
