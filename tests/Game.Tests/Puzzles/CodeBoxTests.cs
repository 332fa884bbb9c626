/*
 * Solves the dial boxes through input: each test starts a puzzle from Scenery, interacts with it,
 * enters a code with Dial, and then checks the profile for the solve, reward, stats, achievements
 * and message. Dial turns one dial per letter, counting turns from A, and steps to the next dial
 * after each.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Xunit;
using static Scenery;

// The dial boxes: the roulette code box and the sphinx stashes, each a row of dials turned with the UI axes.
public class CodeBoxTests : PuzzleTest
{
	// Each letter: the dial turned up from A to it, then the next dial.
	static void Dial(string code)
	{
		foreach (char c in code)
		{
			// Turns per letter are c - 'A': for BCDAE that is 1, 2, 3, 0 and 4, ten UI-VERTICAL
			// calls in all, each letter followed by one UI-HORIZONTAL call.
			for (int i = 0; i < c - 'A'; i++)
				Axis("UI-VERTICAL", 1f, 0.3f);
			Axis("UI-HORIZONTAL", 1f, 0.2f);
		}
	}

	[Fact]
	public void TheJewelryBoxOpensOnItsCodeAndGivesItsReward()
	{
		// Solved with ABCDE, the jewelry box gives the dining room key, one JEWELLRY_BOX_PUZZLE
		// stat and a visible message within 2 s.
		Welmerio_Puzzle_Roulette box = Start(JewelryBox);
		Interact();
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Running, box.Status);
		Assert.True(box.PuzzleUI.activeSelf);
		Dial("ABCDE");
		StandIn.Wait(2f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.JewelryBox));
		Assert.True(Profile.IsObjectAtInventory(Welmerio_Object.Id.Diningroomkey));
		Assert.Equal(1, Stat("JEWELLRY_BOX_PUZZLE"));
		Assert.True(Welmerio.IGUI.Welmerio_Message.Instance.IsVisible);
		NoErrors();
	}

	[Fact]
	public void TheSeventhStashShowsItsPageAndUnlocksTheStashesAchievement()
	{
		Welmerio_Puzzle.PuzzleId[] others = { Welmerio_Puzzle.PuzzleId.SphynxStaches_Trovador, Welmerio_Puzzle.PuzzleId.SphynxStaches_Head, Welmerio_Puzzle.PuzzleId.SphynxStaches_LeftArm, Welmerio_Puzzle.PuzzleId.SphynxStaches_RightArm, Welmerio_Puzzle.PuzzleId.SphynxStaches_Coder, Welmerio_Puzzle.PuzzleId.SphynxStaches_Dreamer };
		// The six other stashes are passed as solved, so this is the seventh; once solved it is
		// destroyed, with Unity's == reporting it null, and SOLVE_STASHES unlocks while
		// COLLECT_ALL_TEXT does not, since no pages are collected here.
		Welmerio_Puzzle_SphynxStaches stash = Start(go => Stash(go, Welmerio_Puzzle.PuzzleId.SphynxStaches_First), solved: others);
		Interact();
		Dial("BCDAE");
		StandIn.Wait(3f);
		Assert.True(stash == null);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.SphynxStaches_First));
		Assert.True(Achieved("SOLVE_STASHES"));
		Assert.False(Achieved("COLLECT_ALL_TEXT"));
		Assert.True(Profile.VisualizedGuide("AllTip"));
		Assert.True(Welmerio.IGUI.Welmerio_Message.Instance.IsVisible);
		NoErrors();
	}

	// The stashes achievement waits for all seven; the all-text one also for 68 pages read.
	[Theory]
	[InlineData(5, false)]
	[InlineData(6, true)]
	public void TheStashAchievementsNeedAllSevenStashesAndAllTheTexts(int others, bool unlocked)
	{
		Welmerio_Puzzle.PuzzleId[] stashes = { Welmerio_Puzzle.PuzzleId.SphynxStaches_Trovador, Welmerio_Puzzle.PuzzleId.SphynxStaches_Head, Welmerio_Puzzle.PuzzleId.SphynxStaches_LeftArm, Welmerio_Puzzle.PuzzleId.SphynxStaches_RightArm, Welmerio_Puzzle.PuzzleId.SphynxStaches_Coder, Welmerio_Puzzle.PuzzleId.SphynxStaches_Dreamer };
		Start(go =>
		{
			// All 68 pages are collected before the stash exists; with 5 others the total is six
			// and neither achievement unlocks, while with 6 it is seven and both do.
			for (int page = 1; page <= 68; page++)
				Profile.CollectPage(page);
			return Stash(go, Welmerio_Puzzle.PuzzleId.SphynxStaches_First);
		}, solved: stashes.Take(others).ToArray());
		Interact();
		Dial("ABCDE");
		StandIn.Wait(0.5f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.SphynxStaches_First));
		Assert.Equal(unlocked, Achieved("SOLVE_STASHES"));
		Assert.Equal(unlocked, Achieved("COLLECT_ALL_TEXT"));
	}
}
