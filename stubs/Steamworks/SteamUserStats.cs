// Stand-in for Steamworks.SteamUserStats (Steamworks.NET, not available here): the user's stats and achievements kept in
// memory as Steam keeps them for the running game. The game's schema (which achievements and stats exist, with their
// display names) is the host's to define once; values start locked / zero and are cleared on reset, the schema stays.
// As on Steam, reads and writes fail until RequestCurrentStats' callback has come through RunCallbacks.
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
	public static class SteamUserStats
	{
		sealed class AchievementEntry
		{
			public string DisplayName;
			public string Description;
			public bool Achieved;
			public bool Unstored;
		}

		static readonly Dictionary<string, AchievementEntry> s_Achievements = new Dictionary<string, AchievementEntry>();
		static readonly Dictionary<string, int> s_Stats = new Dictionary<string, int>();
		static bool s_Received;

		static ulong GameId
		{
			get { return (ulong)new CGameID(SteamUtils.GetAppID()); }
		}

		// stand-in's own: an achievement of the game's schema, as the Steam partner site defines it.
		public static void DefineAchievement(string name, string displayName, string description)
		{
			s_Achievements[name] = new AchievementEntry { DisplayName = displayName, Description = description };
		}

		// stand-in's own: an integer stat of the game's schema, starting at 0.
		public static void DefineStat(string name)
		{
			s_Stats[name] = 0;
		}

		internal static void Clear()
		{
			s_Received = false;
			foreach (AchievementEntry a in s_Achievements.Values)
				a.Achieved = a.Unstored = false;
			foreach (string stat in s_Stats.Keys.ToArray())
				s_Stats[stat] = 0;
		}

		static bool Ready
		{
			get { return SteamAPI.Initialized && s_Received; }
		}

		public static bool RequestCurrentStats()
		{
			if (!SteamAPI.Initialized)
				return false;
			SteamAPI.Queue(new UserStatsReceived_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK }, () => s_Received = true);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			AchievementEntry a;
			pbAchieved = false;
			if (!Ready || !s_Achievements.TryGetValue(pchName, out a))
				return false;
			pbAchieved = a.Achieved;
			return true;
		}

		// Keys "name" and "desc"; anything else, or an unknown achievement, reads "".
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			AchievementEntry a;
			if (!Ready || !s_Achievements.TryGetValue(pchName, out a))
				return "";
			if (pchKey == "name")
				return a.DisplayName ?? "";
			if (pchKey == "desc")
				return a.Description ?? "";
			return "";
		}

		public static bool SetAchievement(string pchName)
		{
			AchievementEntry a;
			if (!Ready || !s_Achievements.TryGetValue(pchName, out a))
				return false;
			if (!a.Achieved)
				a.Achieved = a.Unstored = true;
			return true;
		}

		// Not called by the game: the host and tests read the stats the game set through it.
		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			if (!Ready || !s_Stats.ContainsKey(pchName))
				return false;
			pData = s_Stats[pchName];
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (!Ready || !s_Stats.ContainsKey(pchName))
				return false;
			s_Stats[pchName] = nData;
			return true;
		}

		// Queues UserStatsStored_t, and UserAchievementStored_t for each achievement unlocked since the last store.
		public static bool StoreStats()
		{
			if (!Ready)
				return false;
			ulong gameId = GameId;
			SteamAPI.Queue(new UserStatsStored_t { m_nGameID = gameId, m_eResult = EResult.k_EResultOK });
			foreach (AchievementEntry a in s_Achievements.Values)
			{
				if (!a.Unstored)
					continue;
				a.Unstored = false;
				SteamAPI.Queue(new UserAchievementStored_t { m_nGameID = gameId });
			}
			return true;
		}
	}
}
