using System.Linq;
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;
using Id = Welmerio.Interaction.Welmerio_Object.Id;

// The profile: a new game's, the bookkeeping the other jobs call, and its slot carried into the next run.
public class ProfileTests : SystemTest
{
	static Welmerio_Profile Current
	{
		get { return Profiles.CurrentProfile; }
	}

	// A new game starts in the grandmother's room of the house with three health strings and the backpack: the
	// flashlight and the amulet are found in play (the opening seats the player until the amulet is picked up).
	[Fact]
	public void ANewGamesProfile()
	{
		NewProfileWithoutBoot();
		Assert.Equal(Welmerio_SystemStates.Scenes.D_House, Current.LastScene);
		Assert.Equal(Welmerio_SystemStates.Location.House_GrandmaRoom, Current.LastLocation);
		Assert.Equal(200f, Current.CurrentHealth);
		Assert.Equal(4, Current.HealthSlots);
		Assert.Equal(0.25f, Current.FlahsLightCurrentEnergy);
		Assert.Equal(new[] { Glyphs.Blood, Glyphs.Darkness }, Current.Glyphs.Where(g => g.Unlocked).Select(g => (Glyphs)g.Id));
		Assert.Equal((int)Glyphs.Blood, Current.SelectedGlyph);
		Assert.Equal(new[] { Id.Backpack, Id.HealthString }, Current.Objects.Where(o => o.Collected && o.AtInventory).Select(o => (Id)o.Id));
		Assert.Equal(3, Profiles.GetObjectCount(Id.HealthString));
		Assert.False(Profiles.CollectedObject(Id.Flashlight));
		Assert.False(Profiles.CollectedObject(Id.OldGodsAmulet));
		Assert.Equal(new[] { DoorId.HOUSE_BASEMENT_FROM_MAIN_ROOM_WOODEN_DOOR, DoorId.HOUSE_MAIN_ROOM_TO_MONOLITHS_ROOM_STAIRS, DoorId.PARK_GATE, DoorId.MONOLITH_PARK_LOCK },
			Current.GameDoors.Where(d => !d.IsLocked).Select(d => (DoorId)d.Id));
		NoErrors();
	}

	// What the other jobs record in the profile, saved in a slot and read back by the next run.
	[Fact]
	public void TheBookkeepingIsSavedWithTheSlot()
	{
		Menu();
		Profiles.ClearProfile();
		Profiles.CollectObject(Id.Flashlight);
		Profiles.CollectObject(Id.Book1);
		Profiles.UseObject(Id.Book1);
		Profiles.UnlockDoor((int)DoorId.HouseBasement);
		Profiles.SetDoorOpen((int)DoorId.HouseBasement, true);
		Profiles.LockDoor((int)DoorId.PARK_GATE);
		Profiles.SolvePuzzle(Welmerio_Puzzle.PuzzleId.ShelfBooks);
		Profiles.CheckPuzzles();
		Profiles.CollectPage(7);
		Profiles.CollectOrb(2);
		Profiles.CollectHString(3);
		Profiles.CollectCutscene(1);
		Profiles.ExecuteEvent(Welmerio_SceneEvent.EventId.NinaReplies);
		Profiles.UnlockMisticElement("MoonWelmerio_MisticDoor");
		Profiles.VisualizeGuide("CombatTip0");
		Profiles.SaveMusicPlayed("play_mx_forest_sti_enter");
		Profiles.SaveMusicPlayed("play_mx_forest_sti_enter");
		Profiles.VisualizeHiddenImage(4);
		Profiles.SetShelfBooksPosition(new[] { 2, 0, 1 });
		Welmerio_SystemManager.Instance.SaveProfile(0);

		Host.Setup(StandIn.PersistentDataPath);
		Boot();
		Profiles.ClearProfile();
		Profiles.CloneProfileData(Profiles.ProfileSaveData.Data[0], Current);
		Assert.True(Profiles.IsObjectAtInventory(Id.Flashlight));
		Assert.True(Profiles.CollectedObject(Id.Book1));
		Assert.False(Profiles.IsObjectAtInventory(Id.Book1));
		Assert.False(Profiles.CheckLockedDoor((int)DoorId.HouseBasement));
		Assert.True(Current.GameDoors[(int)DoorId.HouseBasement].IsOpen);
		Assert.True(Profiles.CheckLockedDoor((int)DoorId.HouseArtRoom));
		Assert.True(Profiles.CheckLockedDoor((int)DoorId.PARK_GATE));
		Assert.True(Profiles.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.ShelfBooks));
		Assert.True(Profiles.HasGlyph(Glyphs.Moon));
		Assert.True(Profiles.CollectedPage(7));
		Assert.True(Profiles.CollectedOrb(2));
		Assert.True(Profiles.CollectedHString(3));
		Assert.Equal(new[] { 1 }, Current.CutScenes);
		Assert.True(Profiles.IsEventExcuted(Welmerio_SceneEvent.EventId.NinaReplies));
		Assert.True(Profiles.MistcElementLocked("MoonWelmerio_MisticDoor"));
		Assert.True(Profiles.VisualizedGuide("CombatTip0"));
		Assert.Equal(new[] { "play_mx_forest_sti_enter" }, Current.MusicPlayed);
		Assert.True(Profiles.VisualizedHiddenImage(4));
		Assert.Equal(new[] { 2, 0, 1 }, Profiles.GetShelfBooksPosition());
		Assert.Equal(1, Current.TotalSaves);
		NoErrors();
	}

	// Health strings, gas, the sword and the orb halves stack; anything else is held once. Using the last one takes it
	// out of the inventory, but it stays collected.
	[Theory]
	[InlineData(Id.HealthString, 2, 5, 4)]
	[InlineData(Id.OrbHalf1, 2, 2, 1)]
	[InlineData(Id.Book2, 2, 1, 0)]
	public void ObjectsCollectedAndUsed(Id id, int collected, int count, int left)
	{
		NewProfileWithoutBoot();
		Profiles.CollectObject(id, collected);
		Assert.Equal(count, Profiles.GetObjectCount(id));
		Assert.True(Profiles.UseObject(id));
		Assert.Equal(left, Profiles.GetObjectCount(id));
		Assert.Equal(left > 0, Profiles.IsObjectAtInventory(id));
		Assert.True(Profiles.CollectedObject(id));
		Profiles.SetObjectInventory(id, false);
		Assert.False(Profiles.UseObject(id));
		Profiles.SetObjectInventory(id, true);
		Assert.Equal(1, Profiles.GetObjectCount(id));
	}

	// The glyph each set of puzzles presents; the doll puzzle's blood glyph also needs the doll past its third state.
	[Theory]
	[InlineData(Glyphs.Moon, 0, Welmerio_Puzzle.PuzzleId.ShelfBooks)]
	[InlineData(Glyphs.Life, 0, Welmerio_Puzzle.PuzzleId.PaintingsOnTheWall)]
	[InlineData(Glyphs.Light, 0, Welmerio_Puzzle.PuzzleId.ProjectorDisks)]
	[InlineData(Glyphs.Darkness, 0, Welmerio_Puzzle.PuzzleId.DarknessAndLight)]
	[InlineData(Glyphs.Blood, 4, Welmerio_Puzzle.PuzzleId.LivingDolls)]
	[InlineData(null, 3, Welmerio_Puzzle.PuzzleId.LivingDolls)]
	[InlineData(null, 0, Welmerio_Puzzle.PuzzleId.JewelryBox)]
	public void PuzzlesPresentTheirGlyphs(Glyphs? glyph, int dollState, Welmerio_Puzzle.PuzzleId solved)
	{
		NewProfileWithoutBoot();
		Profiles.LockGlyph(Glyphs.Blood);
		Profiles.LockGlyph(Glyphs.Darkness);
		Current.PointingDollState = dollState;
		Profiles.SolvePuzzle(solved);
		Profiles.CheckPuzzles();
		Assert.Equal(glyph == null ? new Glyphs[0] : new[] { glyph.Value }, Current.Glyphs.Where(g => g.Unlocked).Select(g => (Glyphs)g.Id));
	}
}
