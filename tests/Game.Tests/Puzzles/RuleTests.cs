/*
 * Checks rules shared across puzzles, mostly as theories keyed by a string that a switch or
 * conditional chain maps to a Scenery builder and a scene. A saved state is set up before the
 * puzzle is built: the solved list passed to Start stands for a saved solve, and Placed stands for
 * parts put in before a save. Each case then reads the outcome from the profile, the game state,
 * the puzzle's status and the Activator field that Start sets.
 */
using System.Linq;
using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Welmerio.System;
using Xunit;
using static Scenery;

// The rules the puzzles rest on: the restore on load, leaving midway, a wrong item, a wrong code, the way in.
public class RuleTests : PuzzleTest
{
	static readonly Welmerio_Puzzle.PuzzleId[] None = new Welmerio_Puzzle.PuzzleId[0];

	/// <summary>
	/// Collecting then using each item leaves it collected but no longer carried, which is how a
	/// placed part is represented.
	/// </summary>
	static void Placed(params Welmerio_Object.Id[] items)
	{
		foreach (Welmerio_Object.Id id in items)
		{
			Profile.CollectObject(id);
			Profile.UseObject(id);
		}
	}

	/// <summary>
	/// Each name matches a case of the switch below.
	/// </summary>
	public static TheoryData<string> Restorable = new TheoryData<string> { "SwanBox", "JewelryBox", "Temple", "Sarcophagus", "Teddy", "Arch", "Generator", "MagneticDoor", "Pillar", "SwordDoor" };

	// Saved solved, the puzzle comes up in its solved layout and no longer offers itself.
	[Theory]
	[MemberData(nameof(Restorable))]
	public void ASolvedPuzzleIsRestoredSolvedOnTheNextLoad(string which)
	{
		Welmerio_SystemStates.Scenes sub = Welmerio_SystemStates.Scenes.G_Subterrain;
		switch (which)
		{
			case "SwanBox":
				// Both parts are placed as well as the box being solved, so the restore can show
				// them.
				Welmerio_Puzzle_SwanBox box = Start(go => { Placed(Welmerio_Object.Id.SwanAmuletPart1, Welmerio_Object.Id.SwanAmuletPart2); return SwanBox(go); }, solved: new[] { Welmerio_Puzzle.PuzzleId.SwanBox });
				Assert.True(box.Part1.activeSelf && box.Part2.activeSelf && box.BoxAnimator.GetBool("Open"));
				break;
			case "JewelryBox":
				Welmerio_Puzzle_Roulette roulette = Start(JewelryBox, solved: new[] { Welmerio_Puzzle.PuzzleId.JewelryBox });
				// The solved jewellery box removes its component on load, which compares equal to
				// null through Unity's overloaded equality.
				Assert.True(roulette == null);
				break;
			case "Temple":
				Welmerio_Puzzle_TempleEntrance temple = Start(Temple, solved: new[] { Welmerio_Puzzle.PuzzleId.TempleEntrance }, scene: sub);
				Assert.Equal(-16f, temple.Door.localPosition.y);
				break;
			case "Sarcophagus":
				Welmerio_Puzzle_Sarcophagus sarcophagus = Start(Sarcophagus, solved: new[] { Welmerio_Puzzle.PuzzleId.MoonchildSarcophagus }, scene: sub);
				Assert.True(sarcophagus.Sword.activeSelf);
				Assert.False(Profile.CurrentProfile.MoonchildAlive);
				break;
			case "Teddy":
				Welmerio_Puzzle_DissolveTeddy teddy = Start(Teddy, solved: new[] { Welmerio_Puzzle.PuzzleId.XmasDissolveTeddyBear }, scene: Welmerio_SystemStates.Scenes.D_House_Xmas);
				Assert.True(teddy.XmasCard.activeSelf && teddy.ObjInfo.gameObject.activeSelf && !teddy.TeddyHead.activeSelf);
				break;
			case "Arch":
				Welmerio_PuzzleArch arch = Start(Arch, solved: new[] { Welmerio_Puzzle.PuzzleId.ArchGlyphs }, scene: sub);
				Assert.True(arch.Portal.gameObject.activeSelf && arch.Portal.CanLoadScene);
				break;
			case "Generator":
				Welmerio_Puzzle_Generator generator = Start(Generator, solved: new[] { Welmerio_Puzzle.PuzzleId.GeneratorTwo }, scene: sub);
				// An extra second lets the restored generator post its running sound.
				StandIn.Wait(1f);
				Assert.True(Posted("play_sx_env_generator") && generator.GeneratorOn.Smoke.activeSelf);
				break;
			case "MagneticDoor":
				Welmerio_Puzzle_SubDoors door = null;
				GameObject lights = null;
				Transform gate = null, open = null;
				// The solved door removes itself, so its lights and transforms are captured inside
				// the build callback; afterwards door is null while the captured references still
				// show the lights on and the gate open.
				Start(go => { door = MagneticDoor(go); lights = door.PowerUpGO; gate = door.Door; open = door.FinalDooorPosition; return door; }, solved: new[] { Welmerio_Puzzle.PuzzleId.MagneticDoorMain }, scene: sub);
				Assert.True(door == null && lights.activeSelf);
				Assert.Equal(open.position, gate.position);
				break;
			case "Pillar":
				Welmerio_Puzzle_Pillars pillar = null;
				Transform doorLock = null, openLock = null;
				// The same capture as for the door: the pillar removes itself, but its lock
				// transforms stay readable.
				Start(go => { pillar = Pillar(go); doorLock = pillar.MainDoorLock; openLock = pillar.OpenLockPosition; return pillar; }, solved: new[] { Welmerio_Puzzle.PuzzleId.TellurianPillar }, scene: sub);
				Assert.True(pillar == null);
				Assert.Equal(openLock.position, doorLock.position);
				break;
			case "SwordDoor":
				// All four pillars are solved, so the sword door, read through its Instance, must
				// be restored open.
				Start(Pillar, solved: new[] { Welmerio_Puzzle.PuzzleId.TellurianPillar, Welmerio_Puzzle.PuzzleId.MoonchildPillar, Welmerio_Puzzle.PuzzleId.BurningCrinsomPillar, Welmerio_Puzzle.PuzzleId.GoldenWombPillar }, scene: sub);
				StandIn.Wait(2f);
				Welmerio_Puzzle_SwordDoor swordDoor = Welmerio_Puzzle_SwordDoor.Instance;
				Assert.Equal(swordDoor.OpenDoorPosition.position, swordDoor.Door.position);
				break;
		}
		// The zone is gone, or goes as the player steps in (when the solved puzzle removed itself first).
		if (Activator != null)
			Activator.SendMessage("OnTriggerStay", Alex.GetComponent<Collider>());
		// One step lets the trigger's result take effect before the checks.
		StandIn.Step();
		// With the solved puzzle the activator is gone, so the player can no longer start it.
		Assert.True(Activator == null);
		Assert.False(Alex.PStates.CanStartPuzzle);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	// Placed parts are the collected ones no longer carried; a restored box or temple shows them and waits for the rest.
	[Fact]
	public void PartsPlacedBeforeASaveAreShownOnTheNextLoad()
	{
		// Golden Womb and Moonchild are placed before the build, and only the Tellurian totem is
		// carried.
		Welmerio_Puzzle_TempleEntrance temple = Start(go => { Placed(Welmerio_Object.Id.GoldenWombTotem, Welmerio_Object.Id.MoonchildTotem); return Temple(go); }, new[] { Welmerio_Object.Id.TellurianTotem });
		Assert.True(temple.GoldenWomb.activeSelf && temple.Moonchild.activeSelf);
		Assert.False(temple.Tellurian.activeSelf || temple.BurningCrinsom.activeSelf);
		Interact();
		// With parts still missing, Interact opens the inventory as usual.
		Assert.True(Welmerio_Inventory.Instance.IsVisible);
		Give(Welmerio_Object.Id.TellurianTotem, 2f);
		Assert.True(temple.Tellurian.activeSelf);
		// The Burning Crimson totem is still missing, so the temple stays unsolved.
		Assert.False(temple.Solved);
		NoErrors();
	}

	/// <summary>
	/// Each name matches a case of the switch below.
	/// </summary>
	public static TheoryData<string> Leavable = new TheoryData<string> { "JewelryBox", "Pillar", "Phone" };

	// UI-CANCEL midway leaves the puzzle unsolved and gives the player back; what was set up is undone.
	[Theory]
	[MemberData(nameof(Leavable))]
	public void CancelMidwayLeavesThePuzzleUnsolved(string which)
	{
		Welmerio_Puzzle puzzle;
		switch (which)
		{
			case "JewelryBox":
				puzzle = Start(JewelryBox);
				Interact();
				// The box is started and one dial is turned before the cancel.
				Axis("UI-VERTICAL", 1f, 0.3f);
				break;
			case "Pillar":
				puzzle = Start(Pillar, new[] { Welmerio_Object.Id.Crank }, scene: Welmerio_SystemStates.Scenes.G_Subterrain);
				Interact();
				Give(Welmerio_Object.Id.Crank, 1f);
				// Once given, the crank leaves the inventory, and the cancel must hand it back.
				Assert.False(Carried(Welmerio_Object.Id.Crank));
				break;
			default:
				puzzle = Start(Phone);
				Interact();
				StandIn.Wait(1.2f);
				// One key is clicked, so the dialling is midway when the cancel comes.
				Assert.True(UnityEngine.EventSystems.EventSystem.current.Click(Find("Key1")));
				break;
		}
		// Every case must be Running before the cancel, so the cancel is what returns it to Idle.
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Running, puzzle.Status);
		Press("UI-CANCEL", 0.5f);
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Idle, puzzle.Status);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(Profile.IsPuzzleSolved(puzzle.Id));
		Assert.True(AlexShown);
		if (puzzle is Welmerio_Puzzle_Roulette roulette)
		{
			Assert.False(roulette.PuzzleUI.activeSelf);
			// Started again, every dial is back at its first letter.
			Interact();
			// The five dials read AAAAA, so the turn made before the cancel has been undone.
			Assert.Equal("AAAAA", string.Concat(roulette.Items.Select(i => i.SelectedOption)));
		}
		if (puzzle is Welmerio_Puzzle_Pillars pillar)
			Assert.True(Carried(Welmerio_Object.Id.Crank) && !pillar.Crank.activeSelf);
		if (puzzle is Welmerio_Puzzle_Phone phone)
			Assert.True(Posted("play_sx_int_telephonepuzzle_hangup_external") && !phone.PuzzleUI.activeSelf && phone.UiText.text == "");
		NoErrors();
	}

	/// <summary>
	/// Each case pairs a puzzle with an item it refuses; the teddy's head is refused because the
	/// body has not been given.
	/// </summary>
	public static TheoryData<string, Welmerio_Object.Id> WrongItems = new TheoryData<string, Welmerio_Object.Id>
	{
		{ "SwanBox", Welmerio_Object.Id.Book1 },
		{ "Teddy", Welmerio_Object.Id.TeddyHead },
		{ "Arch", Welmerio_Object.Id.Sword },
		{ "Darkness", Welmerio_Object.Id.Crank },
	};

	// An item the puzzle does not take (or not yet: the teddy's head before its legs and body) stays carried, with a no.
	[Theory]
	[MemberData(nameof(WrongItems))]
	public void AnItemThePuzzleDoesNotTakeStaysInTheInventory(string which, Welmerio_Object.Id wrong)
	{
		// Every case also carries an item the puzzle does take, so the inventory offers more than
		// the wrong item.
		Welmerio_Puzzle puzzle = which == "SwanBox" ? Start(SwanBox, new[] { Welmerio_Object.Id.SwanAmuletPart1, wrong })
			: which == "Teddy" ? Start(Teddy, new[] { Welmerio_Object.Id.TeddyLegs, wrong }, scene: Welmerio_SystemStates.Scenes.D_House_Xmas)
			: which == "Arch" ? Start(Arch, new[] { Welmerio_Object.Id.SwanHeart, wrong }, scene: Welmerio_SystemStates.Scenes.G_Subterrain)
			: (Welmerio_Puzzle)Start(Darkness, new[] { Welmerio_Object.Id.Sword, wrong });
		Interact();
		Give(wrong);
		Assert.True(Carried(wrong));
		Assert.True(Posted("play_sx_ui_negative"));
		// The inventory's usage text must be the language's CantUseItRightNow message.
		Assert.Equal(Welmerio.System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.CantUseItRightNow, Welmerio_Inventory.Instance.MessageUsageText.text);
		// The game stays in the inventory, so the player can pick another item.
		Assert.Equal(Welmerio_SystemStates.GameState.Inventory, State);
		Assert.False(puzzle.Solved);
		NoErrors();
	}

	[Fact]
	public void AWrongCodeOpensNothing()
	{
		Welmerio_Puzzle_Roulette box = Start(JewelryBox);
		Interact();
		// Dial by dial, 0, 1, 2, 3 and 3 turns up with a step right after each set, starting from
		// A, give A, B, C, D and D.
		foreach (int turns in new[] { 0, 1, 2, 3, 3 })
		{
			for (int i = 0; i < turns; i++)
				Axis("UI-VERTICAL", 1f, 0.3f);
			Axis("UI-HORIZONTAL", 1f, 0.2f);
		}
		StandIn.Wait(2f);
		Assert.Equal("ABCDD", string.Concat(box.Items.Select(i => i.SelectedOption)));
		Assert.False(box.Solved);
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Running, box.Status);
		// A wrong code gives out no dining room key.
		Assert.False(Carried(Welmerio_Object.Id.Diningroomkey));
		NoErrors();
	}

	/// <summary>
	/// Each row dials a number in a scene with one puzzle solved; PuzzleId.None is passed where the
	/// row needs nothing solved.
	/// </summary>
	public static TheoryData<string, Welmerio_SystemStates.Scenes, Welmerio_Puzzle.PuzzleId> BusyNumbers = new TheoryData<string, Welmerio_SystemStates.Scenes, Welmerio_Puzzle.PuzzleId>
	{
		{ "5555", Welmerio_SystemStates.Scenes.D_House, Welmerio_Puzzle.PuzzleId.None },
		{ "1217", Welmerio_SystemStates.Scenes.D_House, Welmerio_Puzzle.PuzzleId.Thelephone_1217 },
		{ "1225", Welmerio_SystemStates.Scenes.D_House, Welmerio_Puzzle.PuzzleId.XmasDissolveTeddyBear },
		{ "1225", Welmerio_SystemStates.Scenes.D_House_Xmas, Welmerio_Puzzle.PuzzleId.None },
	};

	// An unknown number, the reward number once paid, the Xmas number outside the Xmas house or before the teddy: busy.
	[Theory]
	[MemberData(nameof(BusyNumbers))]
	public void ANumberWithNoCallGivesTheBusyToneAndTheDialToneAgain(string number, Welmerio_SystemStates.Scenes scene, Welmerio_Puzzle.PuzzleId solved)
	{
		int strings = 0;
		// Strings are counted inside the build callback, once the new game's profile exists, so
		// the final count is compared against it.
		Welmerio_Puzzle_Phone phone = Start(go => { strings = Profile.GetObjectCount(Welmerio_Object.Id.HealthString); return Phone(go); }, solved: new[] { solved }, scene: scene);
		Interact();
		StandIn.Wait(1.2f);
		foreach (char c in number)
			Assert.True(UnityEngine.EventSystems.EventSystem.current.Click(Find("Key" + c)));
		Assert.True(UnityEngine.EventSystems.EventSystem.current.Click(Find("KeyCall")));
		StandIn.Wait(4f);
		Assert.True(Posted("play_sx_int_telephonepuzzle_busy"));
		Assert.Equal(Welmerio_Puzzle_Phone.PhoneStatus.Idle, phone.PhoneSt);
		Assert.Equal("", phone.UiText.text);
		Assert.Equal(strings, Profile.GetObjectCount(Welmerio_Object.Id.HealthString));
		// After the busy tone the player is still in the puzzle with a cleared display, ready to
		// dial again.
		Assert.Equal(Welmerio_SystemStates.GameState.Puzzle, State);
		NoErrors();
	}

	/// <summary>
	/// These puzzles are started here with nothing carried.
	/// </summary>
	public static TheoryData<string> LookOnly = new TheoryData<string> { "SwanBox", "Darkness", "Arch", "Sarcophagus", "Pillar" };

	// With nothing to give, the puzzle only shows a close look and a subtitle, and Back returns to the game.
	[Theory]
	[MemberData(nameof(LookOnly))]
	public void WithNothingToGiveThePuzzleShowsACloseLookAndBack(string which)
	{
		// No items are passed to Start, so there is nothing to give.
		Welmerio_Puzzle puzzle = which == "SwanBox" ? Start(SwanBox)
			: which == "Darkness" ? Start(Darkness)
			: which == "Arch" ? Start(Arch, scene: Welmerio_SystemStates.Scenes.G_Subterrain)
			: which == "Sarcophagus" ? Start(Sarcophagus, scene: Welmerio_SystemStates.Scenes.G_Subterrain)
			: (Welmerio_Puzzle)Start(Pillar, scene: Welmerio_SystemStates.Scenes.G_Subterrain);
		Interact();
		// Interact opens a question and hides the player's mesh.
		Assert.Equal(Welmerio_SystemStates.GameState.Question, State);
		Assert.False(AlexShown);
		StandIn.Wait(1f);
		// The Back button appears after a second.
		Assert.True(Welmerio_YesOrNoPrompt.Instance.BackBtn.activeSelf);
		Press("UI-CANCEL", 0.5f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.True(AlexShown);
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Idle, puzzle.Status);
		NoErrors();
	}

	// The zone offers its puzzle only to a player inside it and facing it.
	[Theory]
	[InlineData("left")]
	[InlineData("turned")]
	public void InteractStartsNothingOutsideTheZoneOrTurnedAway(string how)
	{
		Welmerio_Puzzle_Roulette box = Start(JewelryBox);
		Collider alex = Alex.GetComponent<Collider>();
		// Inside the zone, the player can start the puzzle.
		Activator.SendMessage("OnTriggerStay", alex);
		Assert.True(Alex.PStates.CanStartPuzzle);
		if (how == "left")
			Activator.SendMessage("OnTriggerExit", alex);
		else
		{
			// Sets an absolute yaw of 180°, which the test expects to face away from the box; the
			// new trigger message then clears the permission.
			Alex.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			Activator.SendMessage("OnTriggerStay", alex);
		}
		Assert.False(Alex.PStates.CanStartPuzzle);
		// The button is pressed directly instead of through Interact, which would resend the
		// trigger message and undo the exit.
		Rewired.ReInput.Press("Interact");
		StandIn.Wait(0.5f);
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Idle, box.Status);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}
}
