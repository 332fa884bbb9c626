using Rewired;
using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;
using Target = Welmerio.Scene.Welmerio_ScenePortal.Scenes;

// Portals: "Interact" in the trigger while facing it, the question, and the target scene loaded.
public class PortalTests : SceneTest
{
	// A portal two metres ahead of the player, as a door or gate of the scene holds it.
	static Welmerio_ScenePortal Portal(Target target, Welmerio_ScenePortal.GateType gate = Welmerio_ScenePortal.GateType.Normal)
	{
		Welmerio_ScenePortal portal = Build<Welmerio_ScenePortal>("Portal", p =>
		{
			p.GoToScene = target;
			p.Gate = gate;
			p.transform.position = Player.transform.position + Player.transform.forward * 2f;
			p.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		});
		StandIn.Step();
		return portal;
	}

	// The player presses "Interact" while standing in the portal's trigger.
	static void Interact(Welmerio_ScenePortal portal)
	{
		ReInput.Press("Interact");
		StandIn.Step();
		portal.SendMessage("OnTriggerStay", PlayerCollider);
		StandIn.Wait(1f);
	}

	// "No" keeps the scene and the door asks again a second later; "yes" loads the target scene.
	[Fact]
	public void InteractAtADoorAsksThenLoadsTheTargetScene()
	{
		Play(Scenes.D_House);
		Welmerio_ScenePortal portal = Portal(Target.HouseToBackyard);
		Interact(portal);
		Assert.Equal(Welmerio_SystemStates.GameState.Question, States.CurrentState);
		Assert.Equal("House to backyard question", Welmerio_YesOrNoPrompt.Instance.Question.text);
		ReInput.Press("UI-CANCEL");
		StandIn.Wait(1.5f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		Interact(portal);
		ReInput.Press("UI-ACCEPT");
		StandIn.Wait(6f);
		Assert.Equal("E_Backyard", Scene);
		Assert.True(Posted("play_sx_env_tranistion_house_to_garden"));
		Assert.Equal(Find("PSP_BackyardKitchen").transform.position, Player.transform.position);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		NoErrors();
	}

	// Nothing is asked with the back to the door, at a portal that cannot load, or without the Interact press.
	[Fact]
	public void OnlyAnInteractFacingAnOpenPortalAsks()
	{
		Play(Scenes.D_House);
		Welmerio_ScenePortal portal = Portal(Target.HouseToBackyard);
		Player.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Interact(portal);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		Player.transform.rotation = Quaternion.identity;
		portal.CanLoadScene = false;
		Interact(portal);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		portal.CanLoadScene = true;
		portal.SendMessage("OnTriggerEnter", PlayerCollider);
		StandIn.Wait(1f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		NoErrors();
	}

	// The forest's gate to the subterrain stays locked until the player has come through it from the subterrain side.
	[Fact]
	public void TheForestGateOpensOnlyOnceUsedFromTheSubterrain()
	{
		Play(Scenes.F_Forest);
		Interact(Portal(Target.ForestToSubterrain, Welmerio_ScenePortal.GateType.ForestToSubterrain));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		Assert.True(Shown("Locked door"));

		Load(Scenes.G_Subterrain, Scenes.F_Forest);
		Interact(Portal(Target.SubterrainToForest, Welmerio_ScenePortal.GateType.SubterrainToForest));
		ReInput.Press("UI-ACCEPT");
		StandIn.Wait(6f);
		Assert.Equal("F_Forest", Scene);
		Assert.True(Profile.CurrentProfile.SubterrainForestGateIsOpen);
		Assert.Equal(Find("PSP_SubterrainDoor").transform.position, Player.transform.position);
		Interact(Portal(Target.ForestToSubterrain, Welmerio_ScenePortal.GateType.ForestToSubterrain));
		Assert.Equal("Forest to subterrain question", Welmerio_YesOrNoPrompt.Instance.Question.text);
		NoErrors();
	}

	// Each portal loads its scene with its transition sound.
	[Theory]
	[InlineData(Target.HouseToSubterrain, Scenes.D_House, Scenes.G_Subterrain, "play_sx_env_tranistion_house_to_temple")]
	[InlineData(Target.BackyardToHouse, Scenes.E_Backyard, Scenes.D_House, "play_sx_env_tranistion_garden_to_house")]
	[InlineData(Target.BackyardToForest, Scenes.E_Backyard, Scenes.F_Forest, "play_sx_env_transition_forestgate")]
	[InlineData(Target.BackyardToSubterrain, Scenes.E_Backyard, Scenes.G_Subterrain, "play_sx_env_tranistion_garden_to_temple")]
	[InlineData(Target.ForestToSubterrain, Scenes.F_Forest, Scenes.G_Subterrain, "play_sx_env_tranistion_forest_to_temple")]
	[InlineData(Target.ForestToBackyard, Scenes.F_Forest, Scenes.E_Backyard, "play_sx_env_transition_forestgate")]
	[InlineData(Target.SubterrainToBackyard, Scenes.G_Subterrain, Scenes.E_Backyard, "play_sx_env_tranistion_temple_to_garden")]
	[InlineData(Target.SubterrainToHouse, Scenes.G_Subterrain, Scenes.D_House, "play_sx_env_tranistion_temple_to_house")]
	[InlineData(Target.SubterrainToFinalBattle, Scenes.G_Subterrain, Scenes.H_FinalBattle, "play_sx_env_tranistion_portal")]
	public void EachPortalLoadsItsScene(Target target, Scenes from, Scenes scene, string sound)
	{
		Play(from);
		Portal(target).LoadNow(true);
		StandIn.Wait(6f);
		Assert.Equal(scene.ToString(), Scene);
		Assert.Equal(from, States.LastScene);
		Assert.True(Posted(sound));
		NoErrors();
	}

	// From the backyard or the subterrain the house is the Christmas house once every glyph is owned, while the swan
	// heart is not found and the Christmas code not solved; a battery used up is back in the inventory.
	[Theory]
	[InlineData(true, false, false, Scenes.D_House_Xmas)]
	[InlineData(false, false, false, Scenes.D_House)]
	[InlineData(true, true, false, Scenes.D_House)]
	[InlineData(true, false, true, Scenes.D_House)]
	public void TheHouseIsTheChristmasHouseWhenItsTimeHasCome(bool glyphs, bool swanHeart, bool codeSolved, Scenes house)
	{
		Play(Scenes.E_Backyard);
		if (glyphs)
		{
			foreach (Glyphs g in new[] { Glyphs.Light, Glyphs.Moon, Glyphs.Blood, Glyphs.Life, Glyphs.Ancient, Glyphs.Eye, Glyphs.Darkness })
				Profile.UnlockGlyph(g);
		}
		if (swanHeart)
			Profile.CollectObject(Welmerio_Object.Id.SwanHeart, 1);
		if (codeSolved)
			Profile.SolvePuzzle(Welmerio_Puzzle.PuzzleId.ChristmasCode);
		Profile.CollectObject(Welmerio_Object.Id.Battery, 1);
		Profile.SetObjectInventory(Welmerio_Object.Id.Battery, false);
		Portal(Target.BackyardToHouse).LoadNow(true);
		StandIn.Wait(6f);
		Assert.Equal(house.ToString(), Scene);
		Assert.True(Profile.IsObjectAtInventory(Welmerio_Object.Id.Battery));
		NoErrors();
	}
}
