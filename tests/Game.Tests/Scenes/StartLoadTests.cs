using UnityEngine;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;
using GameState = Welmerio.System.Welmerio_SystemStates.GameState;

// The scene loads the start reaches from its main menu, run with its own scene builders.
public class StartLoadTests : SceneTest
{
	// New Game goes to the strand; the strand's end (its timeline calls the system manager's LoadHouse) brings the
	// player into the house, seated at its save spot as a new game begins.
	[Fact]
	public void ANewGameGoesThroughTheStrandIntoTheHouse()
	{
		Boot();
		Click("Brightness");
		Click("NewGame");
		StandIn.Wait(6f);
		Assert.Equal("B_TheStrand", Scene);
		Welmerio_SystemManager.Instance.SendMessage("LoadHouse");
		StandIn.Wait(6f);
		Assert.Equal("D_House", Scene);
		Assert.Equal(Scenes.B_TheStrand, States.LastScene);
		Assert.Equal(Find("PSP_HouseSaveSpot").transform.position, Player.transform.position);
		Assert.True(Player.PStates.IsSitted);
		Assert.Contains("soundbank_house", AkBankManager.LoadedBanks);
		NoErrors();
	}

	// Continue loads the saved slot's scene and puts the player at the save spot he saved at.
	[Theory]
	[InlineData(Scenes.F_Forest, 0, "PSP_ForestSave")]
	[InlineData(Scenes.G_Subterrain, Welmerio.Scene.Welmerio_SchemeManager.SavePonts.SaveMainTemple, "PSP_SubSaveMainTemple")]
	public void ContinueReachesTheSaveSpotOfTheSavedScene(Scenes scene, int savePoint, string spawn)
	{
		Boot();
		Click("Brightness");
		Profile.ClearProfile();
		Profile.CurrentProfile.LastScene = scene;
		Profile.CurrentProfile.SavePoint = savePoint;
		Welmerio_SystemManager.Instance.SaveProfile(0);

		Host.Setup(StandIn.PersistentDataPath);
		Boot();
		Click("Continue");
		StandIn.Wait(1f);
		Click("SlotA");
		StandIn.Wait(8f);
		Assert.Equal(scene.ToString(), Scene);
		Assert.Equal(Find(spawn).transform.position, Player.transform.position);
		Assert.Equal(GameState.Playing, States.CurrentState);
		NoErrors();
	}
}
