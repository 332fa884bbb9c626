using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.IGUI;
using Welmerio.System;
using Xunit;
using UnityEngine.EventSystems;

// Saving at a save point, and the slots it saves to and loads from.
public class SaveTests : SystemTest
{
	static GameObject SavePoint()
	{
		return StandIn.Build(() =>
		{
			GameObject go = Host.Obj("SavePoint");
			go.transform.position = new Vector3(0f, 0f, 2f);
			go.AddComponent<BoxCollider>().isTrigger = true;
			Host.Add<Welmerio_SaveGame>(go);
			return go;
		});
	}

	static void Interact(GameObject point, Collider alex)
	{
		ReInput.Press("Interact");
		StandIn.Step();
		point.SendMessage("OnTriggerStay", alex);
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
		StandIn.Wait(0.5f);
		Assert.True(EventSystem.current.Click(Welmerio_YesOrNoPrompt.Instance.YesBtn));
		StandIn.Wait(0.5f);
		Click("SlotB");
		Assert.Equal(1, Profiles.ProfileSaveData.Data[1].TotalSaves);
		StandIn.Wait(2f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		Assert.True(Posted("play_sx_ui_savegame"));
		Assert.Equal("Game saved", Tip);
		NoErrors();
	}
}
