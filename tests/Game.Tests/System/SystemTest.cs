using UnityEngine;
using UnityEngine.UI;
using Welmerio.Scene;
using Welmerio.IGUI;
using Welmerio.Player;
using Welmerio.System;

// The system jobs' common start: the game booted to its menu, then a new game's profile played in the house.
public abstract class SystemTest : GameTest
{
	protected static Welmerio_ProfileManager Profiles
	{
		get { return Welmerio_ProfileManager.Instance; }
	}

	protected static Welmerio_SystemStates States
	{
		get { return Welmerio_SystemStates.Instance; }
	}

	protected static void Menu()
	{
		Boot();
		Click("Brightness");
	}

	// A new game's profile alone, as the boot scene's progression tips and the system manager's profile manager hold it.
	protected static void NewProfileWithoutBoot()
	{
		StandIn.Build(() =>
		{
			Host.Add<Welmerio_ProgressionTip>(Host.Obj("ProgressionTip"));
			return Host.Obj("_ProfileManager").AddComponent<Welmerio_ProfileManager>();
		});
		Profiles.ClearProfile();
	}

	// The backyard loaded with a new game's profile and the player in it, playing, as the scene starter leaves it once it
	// has spawned the player; returns the player's collider, for the triggers it walks into.
	protected static Collider Play()
	{
		Menu();
		Profiles.ClearProfile();
		Welmerio_SceneLoader.Instance.Backyard();
		StandIn.Wait(8f);
		return Welmerio_PlayerControl.Instance.GetComponent<Collider>();
	}

	// The tip on screen (the tip panel shows its text at child 1).
	protected static string Tip
	{
		get { return Welmerio_HelperMessage.Instance.TipHelperCanvas.transform.GetChild(1).GetComponent<Text>().text; }
	}
}
