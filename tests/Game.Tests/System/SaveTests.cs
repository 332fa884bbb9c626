using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using Welmerio.IGUI;
using Welmerio.System;
using Xunit;

// Saving at a save point, and the slots it saves to and loads from.
public class SaveTests : SystemTest
{
	// A save point two metres ahead of the player.
	static GameObject SavePoint()
	{
		return StandIn.Build(() =>
		{
			GameObject go = Host.Obj("SavePoint");
			go.transform.position = new Vector3(0f, 0f, 2f);
			go.AddComponent<BoxCollider>().isTrigger = true;
			Host.Add<Welmerio_SaveGame>(go).SavePoint = 1;
			return go;
		});
	}

	// Interact pressed while the player stands in the save point's trigger.
	static void Interact(GameObject point, Collider alex)
	{
		ReInput.Press("Interact");
		StandIn.Step();
		point.SendMessage("OnTriggerStay", alex);
	}

	static void Yes()
	{
		StandIn.Wait(0.5f);
		Assert.True(EventSystem.current.Click(Welmerio_YesOrNoPrompt.Instance.YesBtn));
		StandIn.Wait(0.5f);
	}

	[Fact]
	public void SavingAtASavePointWritesTheChosenSlot()
	{
		Collider alex = Play();
		GameObject point = SavePoint();
		StandIn.Step();
		Interact(point, alex);
		Assert.Equal(Welmerio_SystemStates.GameState.Question, States.CurrentState);
		Assert.Equal("Save game confirm", Welmerio_YesOrNoPrompt.Instance.Question.text);
		Yes();
		Click("SlotB");
		StandIn.Wait(2f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		Assert.True(Posted("play_sx_ui_savegame"));
		Assert.Equal("Game saved", Tip);
		NoErrors();

		Host.Setup(StandIn.PersistentDataPath);
		Boot();
		Welmerio_Profile slot = Profiles.ProfileSaveData.Data[1];
		Assert.Equal(1, slot.TotalSaves);
		Assert.Equal(Welmerio_SystemStates.Scenes.D_House, slot.LastScene);
		Assert.Equal(1, slot.SavePoint);
		Assert.Equal(0, Profiles.ProfileSaveData.Data[0].TotalSaves);
	}

	[Fact]
	public void AUsedSlotIsOverwrittenOnlyOnceConfirmed()
	{
		Collider alex = Play();
		Welmerio_SystemManager.Instance.SaveProfile(0);
		GameObject point = SavePoint();
		StandIn.Step();
		Interact(point, alex);
		Yes();
		Click("SlotA");
		Assert.True(Welmerio_SaveSlots.Instance.QuestionPanel.activeSelf);
		Assert.Equal("Overwrite save", Welmerio_SaveSlots.Instance.QuestionText.text);
		StandIn.Wait(0.3f);
		ReInput.Press("UI-CANCEL");
		StandIn.Wait(0.3f);
		Assert.Equal(Welmerio_SaveSlots.SaveSlotState.Main, Welmerio_SaveSlots.Instance.State);
		Assert.Equal(1, Profiles.ProfileSaveData.Data[0].TotalSaves);
		Click("SlotA");
		StandIn.Wait(0.3f);
		ReInput.Press("UI-ACCEPT");
		StandIn.Wait(2f);
		Assert.Equal(2, Profiles.ProfileSaveData.Data[0].TotalSaves);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		NoErrors();
	}

	// No answer, a slot list left with cancel: back to play, and the point answers again a second later. After a save it
	// rests, lights off, for sixteen seconds.
	[Fact]
	public void TheSavePointAnswersAgainAfterACancelOrItsRest()
	{
		Collider alex = Play();
		GameObject point = SavePoint();
		Light light = point.GetComponent<Welmerio_SaveGame>().SaveLight;
		light.intensity = 2f;
		StandIn.Step();
		Interact(point, alex);
		StandIn.Wait(0.5f);
		Assert.True(EventSystem.current.Click(Welmerio_YesOrNoPrompt.Instance.NoBtn));
		Assert.True(Posted("play_sx_ui_negative"));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		StandIn.Wait(1f);
		Interact(point, alex);
		Yes();
		ReInput.Press("UI-CANCEL");
		StandIn.Step();
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		Assert.Equal(0, Profiles.ProfileSaveData.Data[0].TotalSaves);
		StandIn.Wait(1f);
		Interact(point, alex);
		Yes();
		Click("SlotA");
		StandIn.Step();
		Assert.Equal(0f, light.intensity);
		StandIn.Wait(15f);
		Interact(point, alex);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		Assert.Equal(2f, light.intensity);
		StandIn.Wait(1f);
		Interact(point, alex);
		Assert.Equal(Welmerio_SystemStates.GameState.Question, States.CurrentState);
		NoErrors();
	}

	// The point answers only a player facing it, and only while playing.
	[Theory]
	[InlineData(180f, Welmerio_SystemStates.GameState.Playing)]
	[InlineData(90f, Welmerio_SystemStates.GameState.Playing)]
	[InlineData(0f, Welmerio_SystemStates.GameState.Cutscene)]
	public void TheSavePointIgnoresAPlayerNotFacingItOrNotPlaying(float turned, Welmerio_SystemStates.GameState state)
	{
		Collider alex = Play();
		GameObject point = SavePoint();
		alex.transform.rotation = Quaternion.Euler(0f, turned, 0f);
		States.SetState(state);
		StandIn.Step();
		Interact(point, alex);
		Assert.Equal(state, States.CurrentState);
		Assert.False(Welmerio_YesOrNoPrompt.Instance.IsVisible);
	}

	// The slots show their saves' dates (day first in Portuguese) and scenes; an empty slot does nothing; a chosen slot
	// is copied into a new profile and the menu that opened the slots is called back.
	[Fact]
	public void LoadingASlotShowsItsDateAndSceneAndCopiesIt()
	{
		Menu();
		Profiles.ClearProfile();
		Welmerio_SystemManager.Instance.SaveProfile(0);
		Profiles.CurrentProfile.LastScene = Welmerio_SystemStates.Scenes.F_Forest;
		Profiles.CurrentProfile.TotalDeath = 2;
		Profiles.CollectPage(9);
		Welmerio_SystemManager.Instance.SaveProfile(2);
		Host.Setup(StandIn.PersistentDataPath);
		Boot();
		Profiles.CurrentProfileCfg.SubtitleLanguage = Welmerio_SystemManager.Language.BR;
		Click("Continue");
		StandIn.Wait(0.5f);

		Welmerio_MenuContinueOption[] slots = Welmerio_SaveSlots.Instance.ContinueSlots;
		Welmerio_Profile saved = Profiles.ProfileSaveData.Data[2];
		Assert.Equal(saved.LastTimeSaved.ToString("dd/MM/yyyy HH:mm:ss"), slots[2].SceneName.text);
		Assert.Equal("Forest", slots[2].ScenePicture.sprite.name);
		Assert.Equal("House", slots[0].ScenePicture.sprite.name);
		Assert.Equal("", slots[1].SceneName.text);
		Click("SlotB");
		Assert.Equal(Welmerio_SaveSlots.SaveSlotState.Main, Welmerio_SaveSlots.Instance.State);
		Assert.Null(Profiles.CurrentProfile);

		Click("SlotC");
		Assert.Equal(2, Profiles.CurrentSaveSlot);
		Assert.Equal(2, Profiles.CurrentProfile.TotalDeath);
		Assert.Equal(Welmerio_SystemStates.Scenes.F_Forest, Profiles.CurrentProfile.LastScene);
		Profiles.CollectPage(10);
		Assert.Equal(new[] { 9 }, saved.CollectedPages);
		StandIn.Step();
		Assert.False(Find("MainMenuPanel").activeSelf);
		NoErrors();
	}
}
