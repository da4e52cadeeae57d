/*
 * On Start, gives the renderer's first shared material the queue value (default 2), then sets each
 * shared material to the matching queues entry, up to the shorter length.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue MaskObject")]
[RequireComponent(typeof(Renderer))]
public class SetRenderQueueMask : MonoBehaviour
{
	public int[] queues;

	public int queue = 2;

	protected void Start()
	{
		if (GetComponent<Renderer>() && GetComponent<Renderer>().sharedMaterial && queues != null)
		{
			GetComponent<Renderer>().sharedMaterial.renderQueue = queue;
			// A non-empty queues array overrides queue on the first material, and because shared
			// materials are changed, every renderer using them is affected.
			for (int i = 0; i < queues.Length && i < GetComponent<Renderer>().sharedMaterials.Length; i++)
			{
				GetComponent<Renderer>().sharedMaterials[i].renderQueue = queues[i];
			}
		}
	}
}
