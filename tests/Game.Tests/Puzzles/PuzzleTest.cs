using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Welmerio.Interaction;
using Welmerio.Player;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;

// A new game in the house, a puzzle built as its scene holds it with its activator in front of the player, and the
// player's hands: Interact at the puzzle, give a carried item through its inventory slot, press or hold an action.
public abstract class PuzzleTest : GameTest
{
	protected static Welmerio_ProfileManager Profile
	{
		get { return Welmerio_ProfileManager.Instance; }
	}

	protected static Welmerio_PlayerControl Alex
	{
		get { return Welmerio_PlayerControl.Instance; }
	}

	protected static Welmerio_SystemStates.GameState State
	{
		get { return Welmerio_SystemStates.Instance.CurrentState; }
	}

	protected Welmerio_Puzzle_Activator Activator;

	// Boots, starts a new game carrying the given items (and with the given puzzles solved), loads the scene and
	// builds the puzzle; the activator's trigger stands one metre in front of the player.
	protected T Start<T>(Func<GameObject, T> build, Welmerio_Object.Id[] carried = null, Welmerio_Puzzle.PuzzleId[] solved = null, Welmerio_SystemStates.Scenes scene = Welmerio_SystemStates.Scenes.D_House, bool zone = true) where T : Welmerio_Puzzle
	{
		Play(scene, pm =>
		{
			// A game saved once: the house no longer starts with Alex seated.
			pm.CurrentProfile.TotalSaves = 1;
			foreach (Welmerio_Object.Id id in carried ?? new Welmerio_Object.Id[0])
				pm.CollectObject(id);
			foreach (Welmerio_Puzzle.PuzzleId id in solved ?? new Welmerio_Puzzle.PuzzleId[0])
				pm.SolvePuzzle(id);
		}, 0f);
		for (int i = 0; i < 500 && (Alex == null || State != Welmerio_SystemStates.GameState.Playing); i++)
			StandIn.Step();
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		T puzzle = StandIn.Build(() =>
		{
			GameObject go = Host.Obj(typeof(T).Name);
			go.transform.position = Alex.transform.position + Alex.transform.forward;
			T p = build(go);
			if (zone)
			{
				GameObject trigger = Host.Obj("Activator", go.transform);
				trigger.AddComponent<BoxCollider>().isTrigger = true;
				Activator = Host.Add<Welmerio_Puzzle_Activator>(trigger);
				Activator.Puzzle = p;
			}
			return p;
		});
		StandIn.Wait(1.2f);
		return puzzle;
	}

	// The player in the zone (the engine's trigger message of this physics step) pressing Interact.
	protected void Interact()
	{
		if (Activator != null)
			Activator.SendMessage("OnTriggerStay", Alex.GetComponent<Collider>());
		Rewired.ReInput.Press("Interact");
		StandIn.Wait(0.5f);
	}

	// The inventory the puzzle opened: a click on the carried item's slot.
	protected static void Give(Welmerio_Object.Id id, float wait = 0.5f)
	{
		Assert.True(EventSystem.current.Click(Find(id.ToString())), "slot " + id + ": " + Host.State());
		StandIn.Wait(wait);
	}

	protected static void Axis(string action, float value, float seconds)
	{
		Rewired.ReInput.SetAxis(action, value);
		StandIn.Step(2);
		Rewired.ReInput.SetAxis(action, 0f);
		StandIn.Wait(seconds);
	}

	protected static bool AlexShown
	{
		get { return Alex.PlayerMeshRenderer[0].enabled; }
	}

	protected static bool Carried(Welmerio_Object.Id id)
	{
		return Profile.IsObjectAtInventory(id);
	}

	protected static int Stat(string name)
	{
		int value;
		Steamworks.SteamUserStats.GetStat(name, out value);
		return value;
	}
}
