using System;
using UnityEngine;

namespace Melnoro.Config
{
	/// <summary>
	/// Starts the game's own part: finds its IGameSetup and publishes the interface manager through
	/// LogicManager. Only the first call does the work.
	/// </summary>
	public static class GameSetup
	{
		private static IGameSetup setup;

		public static void Create()
		{
			if (setup != null)
			{
				return;
			}

			Type setupType = FindSetupType();
			if (setupType == null)
			{
				Debug.LogError("No IGameSetup implementation found; the interface manager is not created.");
				return;
			}

			Debug.Log("Game setup: " + setupType.FullName);
			IGameSetup gameSetup = (IGameSetup)Activator.CreateInstance(setupType);

			Melnoro.LogicManager.LogicManager.InterfaceManager = gameSetup.CreateInterfaceManager();
			// Set last, so a call that failed half-way is tried again.
			setup = gameSetup;
		}

		/// <summary>
		/// The first class that implements IGameSetup, searched in the game's assembly.
		/// </summary>
		private static Type FindSetupType()
		{
			foreach (Type type in typeof(IGameSetup).Assembly.GetTypes())
			{
				if (typeof(IGameSetup).IsAssignableFrom(type) && type.IsClass)
				{
					return type;
				}
			}
			return null;
		}
	}
}
