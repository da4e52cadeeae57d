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
				// Zero is replaced by 1, so TotalMemory is never zero for callers that divide by
				// it.
				if (totalMemory == 0L)
				{
					totalMemory = 1L;
				}
				return totalMemory;
			}
		}

		public static long FreeMemory
		{
			get
			{
				// Free memory is reported equal to the total.
				return TotalMemory;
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
