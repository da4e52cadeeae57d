/*
 * Steam integration component: once the base SteamManager initializes, it registers stats
 * callbacks and picks the save backend, Steam cloud storage when cloud saving is enabled for both
 * account and app, local files otherwise. Achievements pass through a static queue under a lock:
 * unlocking or checking adds ids and requests user stats, and the UserStatsReceived callback then
 * sets those not yet achieved and stores the stats. Setting the clear flag makes the next stats
 * reply reset every prefixed achievement instead.
 */
using UnityEngine;
using System.IO;

using Melnoro;

using System;
using System.Collections.Generic;


using Steamworks;
using Melnoro.Ui;

public class PosSteamworks : SteamManager
{
	/// <summary>
	/// Set only when Steam initialized; the static entry points do nothing while it is null.
	/// </summary>
	private static PosSteamworks activeInstance;
	/// <summary>
	/// Held in fields so the callback registrations stay referenced while the component lives.
	/// </summary>
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	
	public PosSteamworks()
	{
	}

	protected override void Awake()
	{
		base.Awake();

		if (m_bInitialized)
		{
			activeInstance = this;
			m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(UserStatsReceived);
			m_UserStatsStored = Callback<UserStatsStored_t>.Create(UserStatsStored);

			Debug.Log("Steam interface initialized.");

			if (SteamRemoteStorage.IsCloudEnabledForAccount() && SteamRemoteStorage.IsCloudEnabledForApp())
			{
				SaveGame.SetSaveGameType(new PosSaveGameSteam());
			}
			else
			{
				SaveGame.SetSaveGameType(new PosSaveGameFile());
			}
		}
	}
	
	/// <summary>
	/// Only global strings starting with this prefix count as achievement ids.
	/// </summary>
	private static string prefix = "EP";

	private static object achievementLock = new object();
	private static List<string> achievements = new List<string>();
	private static bool clearAchievements = false;

	public static void CheckAchievementsInRegistry()
	{
		if (activeInstance != null)
		{
			activeInstance.CheckAchievements();
		}
	}

	/// <summary>
	/// Queues every prefixed global string whose PlayerPrefs value is 1, then asks Steam for stats;
	/// the queue is drained in UserStatsReceived.
	/// </summary>
	private void CheckAchievements()
	{
		lock(achievementLock)
		{
			List<string> keys = PosScript.GlobalStrings;
			foreach (string key in keys)
			{
				if (key != null && key != string.Empty && key.StartsWith(prefix)
				    && PlayerPrefs.GetInt(key, 0) == 1)
				{
					achievements.Add(key);
				}
			}
				
			SteamUserStats.RequestUserStats(SteamUser.GetSteamID());
		}
	}
	
	private void UserStatsReceived(UserStatsReceived_t value)
	{
		lock(achievementLock)
		{
			// On failure the queue is kept, so its ids are applied on a later successful reply.
			if (value.m_eResult != EResult.k_EResultOK)
			{
				Debug.LogError("Failed to retrieve achievements.");
				return;
			}
			
			Debug.Log("Retrieved achievements.");
			
			if (clearAchievements)
			{
				List<string> keys = PosScript.GlobalStrings;
				foreach (string key in keys)
				{
					if (key != null && key != string.Empty && key.StartsWith(prefix)
					    && PlayerPrefs.GetInt(key, 0) == 1)
					{
						PlayerPrefs.SetInt(key, 0);
						SteamUserStats.ClearAchievement(key);
					}
				}
				clearAchievements = false;
			}
			else
			{
				bool bAchieved;

				foreach (string key in achievements)
				{
					// Ids already achieved on Steam are skipped, so replaying the whole local list
					// sets only new ones.
					SteamUserStats.GetAchievement(key, out bAchieved);
					if (!bAchieved)
					{
						Debug.Log(key + " achieved!");
						SteamUserStats.SetAchievement(key);
					}
				}
				achievements.Clear();
			}
			
			// Runs after either branch so cleared or newly set achievements are uploaded; the
			// outcome arrives in UserStatsStored.
			SteamUserStats.StoreStats();
		}
	}

	private void UserStatsStored(UserStatsStored_t value)
	{
		if (value.m_eResult == EResult.k_EResultOK)
		{
			Debug.Log("Achievements saved to the server successfully.");
		}
		else
		{
			Debug.LogWarning("Failed to save achievements to the server.");
		}
	}

	public static void UnlockAchievement(string achievement)
	{
		if (PosGuiLayers.IsSteamVersion && activeInstance != null)
		{
			lock(achievementLock)
			{
				achievements.Add(achievement);
			}
			
			SteamUserStats.RequestUserStats(SteamUser.GetSteamID());
		}
	}
	
	public static void ClearAchievements()
	{
		if (PosGuiLayers.IsSteamVersion && activeInstance != null)
		{
			clearAchievements = true;
			SteamUserStats.RequestUserStats(SteamUser.GetSteamID());
		}
	}
}
