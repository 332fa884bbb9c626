/*
 * Turns pillar blocks to their marks through the Turn helper, then checks the lock slide, the
 * solved flag and the sword door. Start gets the crank as carried and, in two of the tests, the
 * other pillars as solved, so the pillar under test is the last one and its solve also opens the
 * Welmerio_Puzzle_SwordDoor read through Instance. The Tellurium theory solves nothing beforehand
 * and checks only its own lock.
 */
using System.Linq;
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Welmerio.System;
using Xunit;
using static Scenery;

// The four pillars of the temple, each turned with the crank until its blocks show their marks, and the sword door
// the four of them open.
public class PillarTests : PuzzleTest
{
	/// <summary>
	/// The crank as the only carried item, shared by every test here.
	/// </summary>
	static readonly Welmerio_Object.Id[] Crank = { Welmerio_Object.Id.Crank };

	// Turns a block by the shorter way to its mark: the axis value that adds one step, and the time a step takes.
	static void Turn(Transform block, float mark, float step, float addStep, float seconds)
	{
		// Steps in one revolution: a 45° step gives 8, a 20° step gives 18.
		int n = Mathf.RoundToInt(360f / step);
		// k is how many steps the block sits past its mark, wrapped into 0 to n - 1 even when the
		// difference is negative: a block at 0° with mark 90° and step 45 gives round(-2) = -2,
		// and ((-2 % 8) + 8) % 8 = 6.
		int k = ((Mathf.RoundToInt((block.localEulerAngles.y - mark) / step) % n) + n) % n;
		// At most half a revolution away it steps k times with -addStep, otherwise n - k times
		// with addStep; k = 6 of 8 takes 2 steps the other way.
		for (int i = 0; i < (k <= n / 2 ? k : n - k); i++)
			Axis("Move Horizontal", k <= n / 2 ? -addStep : addStep, seconds);
		// localEulerAngles reads back between 0 and 360, so the mark must be given in that range;
		// the angle is compared to one decimal place.
		Assert.Equal(mark, block.localEulerAngles.y, 1);
	}

	/// <summary>
	/// The pillars other than the Tellurian one.
	/// </summary>
	static readonly Welmerio_Puzzle.PuzzleId[] OtherPillars = { Welmerio_Puzzle.PuzzleId.MoonchildPillar, Welmerio_Puzzle.PuzzleId.BurningCrinsomPillar, Welmerio_Puzzle.PuzzleId.GoldenWombPillar };

	[Fact]
	public void TheLastPillarSlidesItsLockAndOpensTheSwordDoor()
	{
		// Positional arguments: the crank carried and the other three pillars solved, so this
		// pillar completes the set.
		Welmerio_Puzzle_Pillars pillar = Start(Pillar, Crank, OtherPillars, Welmerio_SystemStates.Scenes.G_Subterrain);
		Transform doorLock = pillar.MainDoorLock, open = pillar.OpenLockPosition;
		Transform[] blocks = pillar.Blocks.Select(b => b.BlockGo.transform).ToArray();
		Welmerio_Puzzle_SwordDoor door = Welmerio_Puzzle_SwordDoor.Instance;
		Interact();
		Give(Welmerio_Object.Id.Crank, 4f);
		Assert.True(pillar.Crank.activeSelf);
		foreach (Transform block in blocks)
		{
			// This pillar turns 45° per step with -1 as the axis value that adds a step, and 2.2 s
			// is allowed for each step.
			Turn(block, 90f, 45f, -1f, 2.2f);
			// Move Vertical goes on to the next block, and is skipped after the last one.
			if (block != blocks.Last())
				Axis("Move Vertical", -1f, 0.5f);
		}
		StandIn.Wait(2f);
		Assert.Equal(open.position, doorLock.position);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.TellurianPillar));
		Assert.Equal(1, Stat("PILLAR_TELLURIAN"));
		Assert.True(Posted("play_mx_subterrain_sti_puzzle_pillar_solve_final"));
		// The sword door's height is compared to whole units only.
		Assert.Equal(door.OpenDoorPosition.position.y, door.Door.position.y, 0);
		// The crank is consumed by this final pillar, unlike the Tellurium pillar's crank, which
		// stays carried.
		Assert.False(Profile.IsObjectAtInventory(Welmerio_Object.Id.Crank));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	// A mark may be set as a negative angle: the block turned to the same heading counts.
	[Theory]
	[InlineData(90f, 90f)]
	[InlineData(270f, -90f)]
	public void TheTelluriumPillarsBlocksTurnedToTheirMarksSlideItsLock(float mark, float setAs)
	{
		Welmerio_Puzzle_PillarTellurium pillar = Start(Tellurium, Crank, scene: Welmerio_SystemStates.Scenes.G_Subterrain);
		// The mark is overwritten on every block, so the case's setAs value is the one the puzzle
		// checks.
		foreach (PillarBlocksT b in pillar.Blocks)
			b.FinalLocalRotation = new Vector3(0f, setAs, 0f);
		Transform doorLock = pillar.MainDoorLock, open = pillar.OpenLockPosition;
		Transform[] blocks = pillar.Blocks.Select(b => b.BlockGo.transform).ToArray();
		Interact();
		Give(Welmerio_Object.Id.Crank, 1.5f);
		foreach (Transform block in blocks)
		{
			// Here the axis value 1 adds a step, with 1 s per step.
			Turn(block, mark, 45f, 1f, 1f);
			if (block != blocks.Last())
				Axis("Move Vertical", -1f, 0.3f);
		}
		StandIn.Wait(4f);
		Assert.Equal(open.position, doorLock.position);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.TellurianPillar));
		// This pillar leaves the crank in the inventory once solved.
		Assert.True(Profile.IsObjectAtInventory(Welmerio_Object.Id.Crank));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	public static TheoryData<Welmerio_Puzzle.PuzzleId> TwentyDegreePillars = new TheoryData<Welmerio_Puzzle.PuzzleId> { Welmerio_Puzzle.PuzzleId.GoldenWombPillar, Welmerio_Puzzle.PuzzleId.MoonchildPillar, Welmerio_Puzzle.PuzzleId.BurningCrinsomPillar };

	[Theory]
	[MemberData(nameof(TwentyDegreePillars))]
	public void APillarOfTwentyDegreeStepsSolvedLastSlidesItsLockAndOpensTheSwordDoor(Welmerio_Puzzle.PuzzleId id)
	{
		// The builder is chosen by the case's id; each case builds a different concrete pillar
		// type.
		Welmerio_Puzzle pillar = Start<Welmerio_Puzzle>(go =>
			id == Welmerio_Puzzle.PuzzleId.GoldenWombPillar ? Pillar20<Welmerio_Puzzle_PillarGoldenWoomb>(go, id, -1)
			: id == Welmerio_Puzzle.PuzzleId.MoonchildPillar ? (Welmerio_Puzzle)Pillar20<Welmerio_Puzzle_PillarMoonChild>(go, id, -1)
			: Pillar20<Welmerio_Puzzle_PillarCrimson>(go, id, 1), Crank, OtherPillars.Where(o => o != id).Append(Welmerio_Puzzle.PuzzleId.TellurianPillar).ToArray(), Welmerio_SystemStates.Scenes.G_Subterrain);
		Welmerio_Puzzle_SwordDoor door = Welmerio_Puzzle_SwordDoor.Instance;
		// The concrete type differs per case, so MainDoorLock, OpenLockPosition, Crank and Blocks
		// are read through dynamic at run time.
		dynamic p = pillar;
		Transform doorLock = p.MainDoorLock, open = p.OpenLockPosition;
		GameObject crank = p.Crank;
		Transform[] blocks = ((System.Collections.IEnumerable)p.Blocks).Cast<dynamic>().Select(b => (Transform)b.BlockGo.transform).ToArray();
		// The crank goes in, then the puzzle starts.
		Interact();
		Give(Welmerio_Object.Id.Crank);
		Assert.True(crank.activeSelf);
		Interact();
		Assert.Equal(Welmerio_Puzzle.PuzzleStatus.Running, pillar.Status);
		foreach (Transform block in blocks)
		{
			// Steps of 20° give 18 per revolution, and every block goes to 100°.
			Turn(block, 100f, 20f, 1f, 0.6f);
			// These pillars move on to the next block with UI-ACCEPT instead of Move Vertical.
			if (block != blocks.Last())
				Press("UI-ACCEPT", 0.1f);
		}
		StandIn.Wait(6f);
		Assert.Equal(open.position, doorLock.position);
		Assert.True(Profile.IsPuzzleSolved(pillar.Id));
		Assert.Equal(door.OpenDoorPosition.position.y, door.Door.position.y, 0);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}
}
