using System;
using UnityEngine;

namespace Melnoro.Utilities
{
	public abstract class MemoryManager : MonoBehaviour
	{
		protected static long totalMemory;

		public static event MemoryLowDelegate OnMemoryLow;

		public static long TotalMemory
		{
			get
			{
				// The memory available to the process, as the runtime reports it, read once.
				if (totalMemory == 0L)
				{
					totalMemory = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
				}
				return totalMemory;
			}
		}

		public static long FreeMemory
		{
			get
			{
				// What the process does not use of it now.
				return TotalMemory - Environment.WorkingSet;
			}
		}

		public static bool PagingAvailable
		{
			get
			{
				return false;
			}
		}

		public static void SendMemoryLow()
		{
			// Copying the event to a local first means a listener removed during the check cannot
			// leave a null to invoke.
			MemoryLowDelegate onMemoryLow = MemoryManager.OnMemoryLow;
			if (onMemoryLow != null)
			{
				onMemoryLow();
			}
		}
	}
}
