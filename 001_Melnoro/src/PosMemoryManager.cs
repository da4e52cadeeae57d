/*
 * Frees memory on a low-memory notice: collect, notify MemoryManager listeners, unload unused
 * assets, collect again.
 */
using System;
using UnityEngine;
using Melnoro.Utilities;

public class PosMemoryManager : MonoBehaviour
{
	public void OnMemoryLow()
	{
		GC.Collect();
		MemoryManager.SendMemoryLow();
		Resources.UnloadUnusedAssets();
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}
}
