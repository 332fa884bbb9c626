using System.Linq;
using Steamworks;
using UnityEngine;
using Welmerio.Puzzles;
using Welmerio.System;
using Xunit;
using Achievement = Welmerio.System.Welmerio_Achievements.Achievement;
using Progression = Welmerio.System.Welmerio_Achievements.Progression;

// Achievements and stats on Steam: the stats asked for once Steam runs, an unlock set and stored, a progression's stat.
public class AchievementTests : SystemTest
{
	static int Stores
	{
		get { return StandIn.Logs.Count(l => l == "Log: steam_storeStats"); }
	}

	// The fortieth page collected unlocks COLLECT_ALL_NOTES: set on Steam and in the game's list, stored once. Every text
	// (68 pages and the seven sphinx stashes) unlocks COLLECT_ALL_TEXT.
	[Fact]
	public void CollectingEveryPageUnlocksItsAchievement()
	{
		Menu();
		Profiles.ClearProfile();
		for (int page = 1; page < 40; page++)
			Profiles.CollectPage(page);
		StandIn.Step(5);
		Assert.False(Achieved(Achievement.COLLECT_ALL_NOTES.ToString()));
		Assert.Equal(0, Stores);
		Profiles.CollectPage(40);
		Assert.True(Achieved(Achievement.COLLECT_ALL_NOTES.ToString()));
		Assert.True(Welmerio_Achievements.Instance.Achievements[(int)Achievement.COLLECT_ALL_NOTES].Achieved);
		StandIn.Step(5);
		Assert.Equal(1, Stores);

		foreach (Welmerio_Puzzle.PuzzleId stash in System.Enum.GetValues(typeof(Welmerio_Puzzle.PuzzleId)).Cast<Welmerio_Puzzle.PuzzleId>().Where(p => p.ToString().StartsWith("SphynxStaches_")))
			Profiles.SolvePuzzle(stash);
		for (int page = 41; page < 68; page++)
			Profiles.CollectPage(page);
		Assert.False(Achieved(Achievement.COLLECT_ALL_TEXT.ToString()));
		Profiles.CollectPage(68);
		Assert.True(Achieved(Achievement.COLLECT_ALL_TEXT.ToString()));
		NoErrors();
	}

	// A progression sets its stat to the value given (not added to it), and stores it.
	[Fact]
	public void AProgressionSetsItsStat()
	{
		Menu();
		Welmerio_Achievements.Instance.SetProgression(Progression.PILLAR_MOONCHILD, 3);
		Welmerio_Achievements.Instance.SetProgression(Progression.PILLAR_MOONCHILD, 2);
		StandIn.Step(3);
		int stat;
		Assert.True(SteamUserStats.GetStat("PILLAR_MOONCHILD", out stat));
		Assert.Equal(2, stat);
		Assert.Equal(1, Stores);
		NoErrors();
	}

	// With no achievement system the unlock is only noted in the game's list.
	[Fact]
	public void WithoutSteamAnUnlockIsOnlyNoted()
	{
		Menu();
		Welmerio_Achievements.Instance.CurrentSystem = Welmerio_Achievements.AchievementSystem.none;
		Welmerio_Achievements.Instance.UnlockAchievement(Achievement.PLAYER_DEATH);
		StandIn.Step(3);
		Assert.True(Welmerio_Achievements.Instance.Achievements[(int)Achievement.PLAYER_DEATH].Achieved);
		Assert.False(Achieved(Achievement.PLAYER_DEATH.ToString()));
		Assert.Equal(0, Stores);
		NoErrors();
	}
}
