using System;
using System.Reflection;
using UnityEngine;
using Melnoro.Sequence;

namespace Melnoro.Config
{
	/// <summary>
	/// Starts the game's own part: finds its IGameSetup, publishes the interface manager through
	/// LogicManager and keeps the sequence handler. Only the first call does the work.
	/// </summary>
	public static class GameSetup
	{
		private static IGameSetup setup;
		private static ISequenceHandler sequenceHandler;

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
			sequenceHandler = gameSetup.CreateSequenceHandler();
			// Set last, so a call that failed half-way is tried again.
			setup = gameSetup;
		}

		/// <summary>
		/// The first concrete class with a public parameterless constructor that implements
		/// IGameSetup, searched in every loaded assembly.
		/// </summary>
		private static Type FindSetupType()
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type != null && typeof(IGameSetup).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract
					    && type.GetConstructor(Type.EmptyTypes) != null)
					{
						return type;
					}
				}
			}
			return null;
		}
	}
}
