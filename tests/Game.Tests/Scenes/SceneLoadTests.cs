using System.Linq;
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Menu;
using Welmerio.Player;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// Scene loading and scene start: the loader's banks, loading screens and in-game UI, and the starter's objects, spawn
// points, music and playing state.
public class SceneLoadTests : SceneTest
{
	static bool HudOn
	{
		get { return Object.FindObjectsOfType<Welmerio_PlayerHud>().Length > 0; }
	}

	// Each scene brings its own bank, the black or the tips loading screen, and turns the in-game UI on or off (the
	// strand leaves it as it was).
	[Theory]
	[InlineData(Scenes.A_Menu, null, false, false)]
	[InlineData(Scenes.B_TheStrand, null, false, null)]
	[InlineData(Scenes.D_House, "house", true, true)]
	[InlineData(Scenes.D_House_Xmas, "house", true, true)]
	[InlineData(Scenes.E_Backyard, "backyard", true, true)]
	[InlineData(Scenes.F_Forest, "forest", true, true)]
	[InlineData(Scenes.G_Subterrain, "subterrain", true, true)]
	[InlineData(Scenes.H_FinalBattle, "finalbattle", true, true)]
	[InlineData(Scenes.I_FinalCutscene, null, false, false)]
	[InlineData(Scenes.O_Credits, null, false, false)]
	public void EachSceneLoadsWithItsBankLoadingScreenAndInGameUI(Scenes scene, string bank, bool tips, bool? ui)
	{
		BootToNewProfile();
		// From a game scene: its bank loaded and the in-game UI on.
		Load(Scenes.D_House);
		Assert.True(HudOn);

		Welmerio_SceneLoader.Instance.LoadScene(scene);
		StandIn.Step(5);
		Assert.Equal(tips, Welmerio_Loading.Instance.TipsGroup.activeSelf);
		Assert.Equal(!tips, Welmerio_Loading.Instance.BlackGroup.activeSelf);
		StandIn.Wait(5f);
		Assert.Equal(scene.ToString(), Scene);
		Assert.Equal(Scenes.D_House, States.LastScene);
		string[] sceneBanks = { "house", "backyard", "forest", "subterrain", "finalbattle" };
		Assert.Equal(bank == null ? new string[0] : new[] { "soundbank_" + bank }, AkBankManager.LoadedBanks.Where(b => sceneBanks.Contains(b.Substring(10))).ToArray());
		Assert.Equal(ui ?? true, HudOn);
		Assert.False(Welmerio_Loading.Instance.Group.gameObject.activeSelf);
		NoErrors();
	}

	// The player is put at the spawn point that the previous and the current scene choose.
	[Theory]
	[InlineData(Scenes.D_House, Scenes.A_Menu, "PSP_HouseSaveSpot")]
	[InlineData(Scenes.D_House, Scenes.E_Backyard, "PSP_HouseKitchenInside")]
	[InlineData(Scenes.D_House, Scenes.C_RainHammersGlass, null)]
	[InlineData(Scenes.D_House_Xmas, Scenes.E_Backyard, "PSP_HouseKitchenInside")]
	[InlineData(Scenes.E_Backyard, Scenes.D_House, "PSP_BackyardKitchen")]
	[InlineData(Scenes.E_Backyard, Scenes.D_House_Xmas, "PSP_BackyardKitchen")]
	[InlineData(Scenes.E_Backyard, Scenes.F_Forest, "PSP_BackyardGate")]
	[InlineData(Scenes.E_Backyard, Scenes.G_Subterrain, "PSP_BackyardWeel")]
	[InlineData(Scenes.F_Forest, Scenes.A_Menu, "PSP_ForestSave")]
	[InlineData(Scenes.F_Forest, Scenes.E_Backyard, "PSP_ForestGate")]
	[InlineData(Scenes.F_Forest, Scenes.G_Subterrain, "PSP_SubterrainDoor")]
	[InlineData(Scenes.G_Subterrain, Scenes.A_Menu, "PSP_SubHouseBasement")]
	[InlineData(Scenes.G_Subterrain, Scenes.E_Backyard, "PSP_SubWeelEntrance")]
	[InlineData(Scenes.G_Subterrain, Scenes.F_Forest, "PSP_SubForestDoor")]
	public void ThePlayerSpawnsWhereThePreviousAndCurrentSceneChoose(Scenes scene, Scenes from, string spawn)
	{
		BootToNewProfile();
		Load(scene, from);
		Assert.Equal(spawn == null ? Vector3.zero : Find(spawn).transform.position, Player.transform.position);
		NoErrors();
	}

	// Scene start: the charger back in the inventory, the puzzles checked into glyphs, and the playing state.
	[Fact]
	public void StartingASceneChecksTheProfileAndPlays()
	{
		BootToNewProfile();
		Profile.CollectObject(Welmerio_Object.Id.BatteryCharger, 1);
		Profile.SetObjectInventory(Welmerio_Object.Id.BatteryCharger, false);
		Profile.SolvePuzzle(Welmerio.Puzzles.Welmerio_Puzzle.PuzzleId.ShelfBooks);
		Load(Scenes.F_Forest);
		Assert.True(Profile.IsObjectAtInventory(Welmerio_Object.Id.BatteryCharger));
		Assert.True(Profile.HasGlyph(Glyphs.Moon));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		NoErrors();
	}

	// The scene's music: the stingers once a profile, the forest's ambience every time, the subterrain's drones while
	// the moonchild lives and its finale once the swan heart is found.
	[Fact]
	public void EachSceneStartsItsMusic()
	{
		BootToNewProfile();
		Load(Scenes.F_Forest, Scenes.E_Backyard);
		Assert.True(Posted("play_mx_forest_sti_enter"));
		Assert.True(Posted("play_mx_forest_amb_generic"));
		Assert.True(Steamworks.SteamUserStats.GetAchievement("OUTSIDE_GARDEN", out bool garden) && garden);
		Load(Scenes.E_Backyard, Scenes.D_House);
		Assert.True(Posted("play_mx_backyard_sti_enter"));
		int mark = AkSoundEngine.Posted.Count;
		Load(Scenes.F_Forest, Scenes.E_Backyard);
		Load(Scenes.E_Backyard, Scenes.D_House);
		Assert.False(PostedSince(mark, "play_mx_forest_sti_enter"));
		Assert.False(PostedSince(mark, "play_mx_backyard_sti_enter"));
		Assert.True(PostedSince(mark, "play_mx_forest_amb_generic"));

		Load(Scenes.G_Subterrain);
		Assert.True(Posted("play_mx_subterrain_amb_drone"));
		Assert.False(Posted("play_mx_subterrain_amb_final"));
		mark = AkSoundEngine.Posted.Count;
		Profile.CurrentProfile.MoonchildAlive = false;
		Profile.CollectObject(Welmerio_Object.Id.SwanHeart, 1);
		Load(Scenes.G_Subterrain);
		Assert.False(PostedSince(mark, "play_mx_subterrain_amb_drone"));
		Assert.True(PostedSince(mark, "play_mx_subterrain_amb_generic"));
		Assert.True(PostedSince(mark, "play_mx_subterrain_amb_final"));
		NoErrors();
	}

	[Fact]
	public void TheChristmasHouseRefillsTheFlashlight()
	{
		BootToNewProfile();
		Profile.CollectObject(Welmerio_Object.Id.Flashlight, 1);
		Profile.CurrentProfile.FlahsLightCurrentEnergy = 0.1f;
		Load(Scenes.D_House_Xmas, Scenes.E_Backyard);
		Assert.Equal(Player.PFlashLight.MaximumEnergy, Player.PFlashLight.CurrentEnergy);
		Assert.Equal(Player.PFlashLight.MaximumEnergy, Profile.CurrentProfile.FlahsLightCurrentEnergy);
		NoErrors();
	}

	// The starter shows the scene objects that start active, in batches, then calls the caller back and hides the
	// loading screen.
	[Fact]
	public void StartSceneShowsItsActiveObjectsThenCallsBack()
	{
		BootToNewProfile();
		Load(Scenes.B_TheStrand);
		SceneObjects[] objects = Enumerable.Range(0, 650).Select(i => new SceneObjects { Active = i != 7, Go = Host.Obj("Part" + i) }).ToArray();
		foreach (SceneObjects o in objects)
			o.Go.SetActive(false);
		Welmerio_SceneStarter.Instance.SceneObjects = objects;
		Welmerio_Loading.Instance.ShowLoadingTips();
		Welmerio_SceneStarter.Instance.StartScene(Welmerio_SystemManager.Instance, "LoadHouse");
		Assert.Equal(299, objects.Count(o => o.Go.activeSelf));
		StandIn.Step(2);
		Assert.Equal(649, objects.Count(o => o.Go.activeSelf));
		Assert.False(objects[7].Go.activeSelf);
		StandIn.Wait(8f);
		Assert.Equal("D_House", Scene);
		Assert.False(Welmerio_Loading.Instance.Group.gameObject.activeSelf);
		NoErrors();
	}

	// Each start of a scene sets its lights' shadows soft or hard as the settings say; lights without shadows stay so.
	[Theory]
	[InlineData(1, LightShadows.Hard, LightShadows.Soft)]
	[InlineData(2, LightShadows.Soft, LightShadows.Hard)]
	[InlineData(1, LightShadows.None, LightShadows.None)]
	public void StartingASceneSetsItsShadows(int resolution, LightShadows before, LightShadows after)
	{
		BootToNewProfile();
		Load(Scenes.F_Forest);
		Profile.CurrentProfileCfg.ShadowsResolution = resolution;
		Light lamp = Host.Obj("Lamp").AddComponent<Light>();
		lamp.shadows = before;
		Welmerio_SceneStarter.Instance.StartScene();
		StandIn.Step();
		Assert.Equal(after, lamp.shadows);
		NoErrors();
	}
}
