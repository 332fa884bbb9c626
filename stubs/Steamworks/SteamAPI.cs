// Stand-in for Steamworks.SteamAPI (Steamworks.NET, not available here): no Steam client is reached; Init marks the API
// as running, and RunCallbacks hands the callbacks that calls have queued to the Callback<T> objects created for them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamAPI
	{
		static readonly List<Action> s_Queue = new List<Action>();
		static readonly Dictionary<Type, List<object>> s_Callbacks = new Dictionary<Type, List<object>>();
		static bool s_Initialized;

		static SteamAPI()
		{
			StandIn.Resetting += () =>
			{
				s_Queue.Clear();
				s_Callbacks.Clear();
				s_Initialized = false;
				SteamUserStats.Clear();
			};
		}

		internal static bool Initialized
		{
			get { return s_Initialized; }
		}

		public static bool Init()
		{
			s_Initialized = true;
			return true;
		}

		public static bool IsSteamRunning()
		{
			return true;
		}

		public static void Shutdown()
		{
			s_Initialized = false;
			s_Queue.Clear();
		}

		// Callbacks queued while these run wait for the next call.
		public static void RunCallbacks()
		{
			if (!s_Initialized)
				return;
			Action[] due = s_Queue.ToArray();
			s_Queue.Clear();
			foreach (Action dispatch in due)
				dispatch();
		}

		internal static void Register<T>(Callback<T> callback)
		{
			List<object> list;
			if (!s_Callbacks.TryGetValue(typeof(T), out list))
				s_Callbacks[typeof(T)] = list = new List<object>();
			list.Add(callback);
		}

		// Queues a callback for the next RunCallbacks; before is done first (e.g. the stats arriving in Steam's memory).
		internal static void Queue<T>(T data, Action before = null)
		{
			s_Queue.Add(() =>
			{
				if (before != null)
					before();
				List<object> list;
				if (!s_Callbacks.TryGetValue(typeof(T), out list))
					return;
				foreach (Callback<T> callback in list.ToArray())
				{
					try
					{
						callback.m_Func(data);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			});
		}
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		internal readonly DispatchDelegate m_Func;

		Callback(DispatchDelegate func)
		{
			m_Func = func;
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>(func);
			SteamAPI.Register(callback);
			return callback;
		}
	}

	public static class SteamUtils
	{
		// The app id Steam reports for the running game: no steam_appid of the game's own is known here, so this is a number
		// of the stand-in's own, far above the ids Steam has given out.
		internal const uint AppId = 15000001;

		public static AppId_t GetAppID()
		{
			return new AppId_t(AppId);
		}
	}

	public struct AppId_t
	{
		internal uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}
	}

	// A game id of the app type: the app id in the low bits, the type and mod id (both 0) above it.
	public struct CGameID
	{
		internal ulong m_GameID;

		public CGameID(AppId_t nAppID)
		{
			m_GameID = nAppID.m_AppId & 0xFFFFFFul;
		}

		public static explicit operator ulong(CGameID that)
		{
			return that.m_GameID;
		}
	}

	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
	}
}
