using UnityEngine;
using UnityEngine.UI;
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
	protected static void NewProfile()
	{
		StandIn.Build(() =>
		{
			Host.Add<Welmerio_ProgressionTip>(Host.Obj("ProgressionTip"));
			return Host.Obj("_ProfileManager").AddComponent<Welmerio_ProfileManager>();
		});
		Profiles.ClearProfile();
	}

	// The house loaded with a new game's profile and the player in it, playing, as the scene starter leaves it once it
	// has spawned the player; returns the player's collider, for the triggers it walks into.
	protected static Collider Play()
	{
		Menu();
		Profiles.ClearProfile();
		Welmerio_SystemManager.Instance.LoadHouse();
		StandIn.Wait(6f);
		Collider alex = StandIn.Build(Player);
		HudBars();
		States.SetPlayingState();
		return alex;
	}

	// What the system jobs touch of the player: its object, collider, transform, states and camera. Its own scripts do
	// not run here (they are the player's jobs): their objects are in place as the prefab holds them.
	static Collider Player()
	{
		GameObject go = Host.Obj("Alex");
		go.tag = "Player";
		Collider collider = go.AddComponent<CapsuleCollider>();
		Host.Obj("Body", go.transform).AddComponent<MeshRenderer>();
		Welmerio_PlayerControl control = Host.Add<Welmerio_PlayerControl>(go);
		control.enabled = false;
		GameObject cam = Host.Obj("PlayerCamera");
		cam.AddComponent<Camera>();
		Welmerio_PlayerCamera camera = Host.Add<Welmerio_PlayerCamera>(cam);
		camera.enabled = false;
		control.PComponents.Camera = camera;
		control.PComponents.PTransform = go.transform;
		control.PComponents.PlayerGO = go;
		control.PFlashLight = Part<Welmerio_PlayerFlashlight>(go);
		control.PAmulet = Part<Welmerio_PlayerAmulet>(go);
		control.PDamage = Part<Welmerio_PlayerDamage>(go);
		return collider;
	}

	// The HUD shows the player's health in four slots, each with its bar, as the HUD prefab holds them (the start's HUD
	// prefab has none yet, and the HUD divides by their number once a player plays).
	static void HudBars()
	{
		Welmerio_PlayerHud hud = Object.FindObjectOfType<Welmerio_PlayerHud>();
		if (hud.HealthSlots.Length > 0)
			return;
		hud.HealthSlots = new Image[4];
		hud.HealthBars = new Image[4];
		for (int i = 0; i < 4; i++)
		{
			hud.HealthSlots[i] = Host.Obj("HealthSlot" + i, hud.transform, true).AddComponent<Image>();
			hud.HealthBars[i] = Host.Obj("HealthBar" + i, hud.HealthSlots[i].transform, true).AddComponent<Image>();
		}
	}

	static T Part<T>(GameObject go) where T : MonoBehaviour
	{
		T part = Host.Add<T>(go);
		part.enabled = false;
		return part;
	}

	// The tip on screen (the tip panel shows its text at child 1).
	protected static string Tip
	{
		get { return Welmerio_HelperMessage.Instance.TipHelperCanvas.transform.GetChild(1).GetComponent<Text>().text; }
	}
}
