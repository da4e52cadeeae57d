// Stand-in for Steamworks.NET (namespace Steamworks): the calls the game makes on Steam remote
// storage, user stats and the user, with no Steam client behind them. Remote storage keeps its
// files in the folder "SteamRemoteStorage" under Application.persistentDataPath; achievements are
// kept in memory; callbacks are delivered at once to the handlers made with Callback<T>.Create.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
	/// <summary>
	/// The result codes the game compares with.
	/// </summary>
	public enum EResult
	{
		k_EResultOK = 1,
	}

	/// <summary>
	/// A Steam user id; 0 is the invalid id (no user is logged in here).
	/// </summary>
	public struct CSteamID
	{
	}

	/// <summary>
	/// Answer to SteamUserStats.RequestUserStats.
	/// </summary>
	public struct UserStatsReceived_t
	{
		public EResult m_eResult;
	}

	/// <summary>
	/// Answer to SteamUserStats.StoreStats.
	/// </summary>
	public struct UserStatsStored_t
	{
		public EResult m_eResult;
	}

	/// <summary>
	/// A handler for one kind of Steam callback. Every handler made with Create gets each result
	/// of that kind.
	/// </summary>
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private static readonly List<Callback<T>> registered = new List<Callback<T>>();
		private readonly DispatchDelegate func;

		private Callback(DispatchDelegate func)
		{
			this.func = func;
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>(func);
			registered.Add(callback);
			return callback;
		}

		internal static void Dispatch(T value)
		{
			foreach (Callback<T> callback in registered.ToArray())
			{
				callback.func(value);
			}
		}
	}

	public static class SteamUser
	{
		/// <summary>
		/// No Steam user is logged in here, so this is the invalid id.
		/// </summary>
		public static CSteamID GetSteamID()
		{
			return new CSteamID();
		}
	}

	/// <summary>
	/// Achievements in memory, set and cleared by name.
	/// </summary>
	public static class SteamUserStats
	{
		private static readonly HashSet<string> achieved = new HashSet<string>();

		/// <summary>
		/// The stats are always at hand, so the UserStatsReceived_t answer comes at once.
		/// </summary>
		public static bool RequestUserStats(CSteamID steamIDUser)
		{
			Callback<UserStatsReceived_t>.Dispatch(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = achieved.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			achieved.Add(pchName);
			return true;
		}

		public static bool ClearAchievement(string pchName)
		{
			achieved.Remove(pchName);
			return true;
		}

		/// <summary>
		/// Nothing to upload: the UserStatsStored_t answer comes at once.
		/// </summary>
		public static bool StoreStats()
		{
			Callback<UserStatsStored_t>.Dispatch(new UserStatsStored_t { m_eResult = EResult.k_EResultOK });
			return true;
		}
	}

	/// <summary>
	/// Steam cloud files as plain files in a folder under persistentDataPath. A file name may
	/// hold "/" (a sub-folder); names are listed with "/" and in ordinal order.
	/// </summary>
	public static class SteamRemoteStorage
	{
		private static string Root
		{
			get
			{
				return Path.Combine(Application.persistentDataPath, "SteamRemoteStorage");
			}
		}

		private static string PathOf(string pchFile)
		{
			return Path.Combine(Root, pchFile);
		}

		private static List<string> Names()
		{
			if (!Directory.Exists(Root))
			{
				return new List<string>();
			}
			List<string> names = Directory.GetFiles(Root, "*", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(Root, f).Replace(Path.DirectorySeparatorChar, '/'))
				.ToList();
			names.Sort(StringComparer.Ordinal);
			return names;
		}

		public static bool FileExists(string pchFile)
		{
			return File.Exists(PathOf(pchFile));
		}

		public static int GetFileSize(string pchFile)
		{
			return FileExists(pchFile) ? (int)new FileInfo(PathOf(pchFile)).Length : 0;
		}

		/// <summary>
		/// Reads up to cubDataToRead bytes into pvData; returns the count read (0 for a missing file).
		/// </summary>
		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			if (!FileExists(pchFile))
			{
				return 0;
			}
			byte[] data = File.ReadAllBytes(PathOf(pchFile));
			int count = Math.Min(cubDataToRead, data.Length);
			Array.Copy(data, pvData, count);
			return count;
		}

		/// <summary>
		/// Writes the first cubData bytes of pvData, replacing the file.
		/// </summary>
		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			string path = PathOf(pchFile);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			byte[] data = new byte[cubData];
			Array.Copy(pvData, data, cubData);
			File.WriteAllBytes(path, data);
			return true;
		}

		public static bool FileDelete(string pchFile)
		{
			if (!FileExists(pchFile))
			{
				return false;
			}
			File.Delete(PathOf(pchFile));
			return true;
		}

		public static int GetFileCount()
		{
			return Names().Count;
		}

		/// <summary>
		/// The name and size of file iFile (0-based).
		/// </summary>
		public static string GetFileNameAndSize(int iFile, out int pnFileSizeInBytes)
		{
			List<string> names = Names();
			pnFileSizeInBytes = GetFileSize(names[iFile]);
			return names[iFile];
		}

		/// <summary>
		/// No Steam user is signed in here, so the account has no cloud.
		/// </summary>
		public static bool IsCloudEnabledForAccount()
		{
			return false;
		}

		/// <summary>
		/// Without an account cloud there is no per-game cloud switch either.
		/// </summary>
		public static bool IsCloudEnabledForApp()
		{
			return false;
		}

		public static void SetCloudEnabledForApp(bool bEnabled)
		{
		}
	}
}
