// Stand-in for AkSoundEngine (Wwise Unity integration, not available here): nothing is heard; every event posted, RTPC
// value and switch set is recorded, and the host and tests read it back through the stand-in's own members below.
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT
{
	AK_Success = 1,
	AK_Fail = 2
}

// stand-in's own: one posted event as the sound engine received it.
public sealed class AkPostedEvent
{
	public string EventName;
	public GameObject GameObject;
	public string GameObjectName;
	public uint PlayingId;
	public int Frame;
	// Set when StopAll (for all objects or this one) stopped it; the stand-in does not know how long a sound lasts.
	public bool Stopped;
}

public static class AkSoundEngine
{
	static readonly List<AkPostedEvent> s_Posted = new List<AkPostedEvent>();
	static readonly Dictionary<string, float> s_RTPCs = new Dictionary<string, float>();
	static readonly Dictionary<KeyValuePair<string, GameObject>, string> s_Switches = new Dictionary<KeyValuePair<string, GameObject>, string>();
	static uint s_LastPlayingId;
	static bool s_Terminated;

	static AkSoundEngine()
	{
		StandIn.Resetting += Clear;
	}

	static void Clear()
	{
		s_Posted.Clear();
		s_RTPCs.Clear();
		s_Switches.Clear();
		s_LastPlayingId = 0;
		s_Terminated = false;
		AkBankManager.Clear();
	}

	// Returns the playing id (increasing from 1), or 0 once the sound engine is terminated.
	public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
	{
		if (s_Terminated)
			return 0;
		AkPostedEvent posted = new AkPostedEvent
		{
			EventName = in_pszEventName,
			GameObject = in_gameObjectID,
			GameObjectName = ReferenceEquals(in_gameObjectID, null) ? null : in_gameObjectID.name,
			PlayingId = ++s_LastPlayingId,
			Frame = Time.frameCount
		};
		s_Posted.Add(posted);
		return posted.PlayingId;
	}

	public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
	{
		if (s_Terminated)
			return AKRESULT.AK_Fail;
		s_RTPCs[in_pszRtpcName] = in_value;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, GameObject in_gameObjectID)
	{
		if (s_Terminated)
			return AKRESULT.AK_Fail;
		s_Switches[new KeyValuePair<string, GameObject>(in_pszSwitchGroup, in_gameObjectID)] = in_pszSwitchState;
		return AKRESULT.AK_Success;
	}

	public static void StopAll()
	{
		foreach (AkPostedEvent posted in s_Posted)
			posted.Stopped = true;
	}

	public static void StopAll(GameObject in_gameObjectID)
	{
		foreach (AkPostedEvent posted in s_Posted)
		{
			if (ReferenceEquals(posted.GameObject, in_gameObjectID))
				posted.Stopped = true;
		}
	}

	// Read by tests to see that the game terminated the sound engine.
	public static bool IsInitialized()
	{
		return !s_Terminated;
	}

	internal static void Terminate()
	{
		StopAll();
		s_Terminated = true;
	}

	// stand-in's own: every event posted since the last reset, in order.
	public static IReadOnlyList<AkPostedEvent> Posted
	{
		get { return s_Posted; }
	}

	// stand-in's own: the value last set for a global RTPC, or null if none was set.
	public static float? GetRTPC(string name)
	{
		float value;
		return s_RTPCs.TryGetValue(name, out value) ? value : (float?)null;
	}

	// stand-in's own: the state last set for a switch group on a game object, or null if none was set.
	public static string GetSwitch(string group, GameObject gameObject)
	{
		string state;
		return s_Switches.TryGetValue(new KeyValuePair<string, GameObject>(group, gameObject), out state) ? state : null;
	}
}
