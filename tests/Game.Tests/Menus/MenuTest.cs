using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.Menu;
using Welmerio.Player;
using Welmerio.Scene;
using Welmerio.System;

// What the menu tests share: the game played from the start, the options screen opened, the settings read back.
public abstract class MenuTest : GameTest
{
	protected static Welmerio_ProfileCfg Cfg
	{
		get { return Welmerio_ProfileManager.Instance.CurrentProfileCfg; }
	}

	protected static Welmerio_SystemStates.GameState State
	{
		get { return Welmerio_SystemStates.Instance.CurrentState; }
	}

	protected static Welmerio_GameOptions Options
	{
		get { return Welmerio_GameOptions.Instance; }
	}

	// Boot, the first brightness answered, then a new game's profile playing in the backyard (a scene the player is
	// spawned in and left in control).
	protected static void Play()
	{
		Play(Welmerio_SystemStates.Scenes.E_Backyard, null, 7f);
	}

	// The options opened from the main menu, on the given page (0 General, 1 Video, 2 Graphics, 3 Controls).
	protected static void OpenOptions(int page = 0)
	{
		Boot();
		Click("Brightness");
		Click("Settings");
		StandIn.Wait(1f);
		for (int i = 0; i < page; i++)
			Press("UI-NEXT", 0.3f);
	}

	// The value an option row shows (its button's first child).
	protected static string Label(string row)
	{
		return Find(row).transform.GetChild(0).GetComponent<Text>().text;
	}

	protected static object Setting(string field)
	{
		return typeof(Welmerio_ProfileCfg).GetField(field).GetValue(Cfg);
	}
}
