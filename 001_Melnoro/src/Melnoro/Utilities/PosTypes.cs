/*
 * Finds types by name across every assembly loaded in the current domain, and can first load a
 * precompiled assembly stored as a Resources text asset so its types also become visible. Call
 * EnsurePosScriptAssemblyLoaded before Resolve when types from that assembly are needed.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Melnoro.Utilities
{
	public class PosTypes
	{
		/// <summary>
		/// Loads at most once after a success; a missing asset only logs, so a later call tries
		/// again.
		/// </summary>
		public static void EnsurePosScriptAssemblyLoaded()
		{
			if (!posScriptAssemblyLoaded)
			{
				TextAsset dll = Resources.Load("Generated/PosScriptCompiled") as TextAsset;
				if (dll != null)
				{
					System.Reflection.Assembly asm = System.Reflection.Assembly.Load(dll.bytes);
					Debug.Log("Loaded POS Script assembly.");
					posScriptAssemblyLoaded = true;
				}
				else
				{
					Debug.Log("Couldn't find POS Script assembly!");
				}
			}
		}

		private static bool posScriptAssemblyLoaded = false;

		/// <summary>
		/// Returns the first match in the order the domain lists its assemblies, or null when none
		/// has the type; the name must be namespace-qualified.
		/// </summary>
		public static Type Resolve(string typeName)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type resolvedType = asm.GetType(typeName);
				if (resolvedType != null)
				{
					return resolvedType;
				}
			}
			return null;
		}

		public static GameObject Find(string name)
		{
			return GameObject.Find(name);
		}

		/// <summary>
		/// True only for a strict subtype or implementer: IsInstanceOf(t, t) is false even though t
		/// is assignable to itself.
		/// </summary>
		public static bool IsInstanceOf(Type child, Type parent)
		{
			return child != parent && parent.IsAssignableFrom(child);
		}
	}
}
