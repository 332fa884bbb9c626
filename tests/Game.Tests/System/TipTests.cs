using System;
using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.System;
using Xunit;

// The progression tips while playing, the save reminder, and the tip triggers.
public class TipTests : SystemTest
{
	static float TipShown
	{
		get { return Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha; }
	}

	// Each step's tip comes once its time has been played: the first step's (the flashlight) after 320 seconds of play,
	// not before; the step is passed once its object is found.
	[Fact]
	public void EachStepsTipComesAfterItsTime()
	{
		Play();
		StandIn.Wait(300f);
		Assert.Equal(0f, TipShown);
		StandIn.Wait(30f);
		Assert.Equal("Progression i", Tip);
		Assert.Equal(0, Profiles.CurrentProfile.Progression);
		Profiles.CollectObject(Welmerio_Object.Id.Flashlight);
		StandIn.Wait(20f);
		Assert.Equal(1, Profiles.CurrentProfile.Progression);
		NoErrors();
	}

	// Only time played counts: each pass of twenty seconds adds to the step's time while playing, none in a menu.
	[Fact]
	public void OnlyTimePlayedCounts()
	{
		Play();
		Welmerio_ProgressionTip tips = Welmerio_ProgressionTip.Instance;
		States.SetState(Welmerio_SystemStates.GameState.PauseMenu);
		StandIn.Wait(40f);
		Assert.Equal(0f, tips.Progression[0].Timer);
		States.SetPlayingState();
		StandIn.Wait(40f);
		Assert.Equal(40.02f, tips.Progression[0].Timer, 3);
		NoErrors();
	}

	// Once the art room is open, a game last saved fifteen minutes ago or more is reminded to save, once in a step.
	[Theory]
	[InlineData(true, 20, "Save game")]
	[InlineData(true, 14, "")]
	[InlineData(false, 20, "")]
	public void TheSaveReminder(bool artRoomOpen, int minutes, string tip)
	{
		Play();
		if (artRoomOpen)
			Profiles.UnlockDoor((int)DoorId.HouseArtRoom);
		Profiles.CurrentProfile.LastTimeSaved = DateTime.Now.AddMinutes(-minutes).AddSeconds(-30);
		StandIn.Wait(20f);
		Assert.Equal(tip, TipShown > 0f ? Tip : "");
		NoErrors();
	}

	// A tip trigger shows its tip (named after the tips' field) on the player's first entry, notes it in the profile and
	// goes; a trigger whose tip was seen goes at once. Some tips wait for their moment in the story.
	[Fact]
	public void ATipTriggerShowsItsTipOnce()
	{
		Collider alex = Play();
		Func<string, GameObject> trigger = tag => StandIn.Build(() =>
		{
			GameObject go = Host.Obj(tag);
			go.AddComponent<BoxCollider>().isTrigger = true;
			Host.Add<Welmerio_TipTrigger>(go).TipTag = tag;
			return go;
		});
		GameObject heal = trigger("HealTip");
		GameObject sorry = trigger("SorryTip");
		StandIn.Wait(1.2f);
		sorry.SendMessage("OnTriggerEnter", alex);
		heal.SendMessage("OnTriggerEnter", alex);
		StandIn.Wait(1f);
		Assert.Equal("Heal tip", Tip);
		Assert.True(Profiles.VisualizedGuide("HealTip"));
		Assert.False(Profiles.VisualizedGuide("SorryTip"));
		Assert.True(heal == null);
		Assert.False(sorry == null);

		GameObject again = trigger("HealTip");
		StandIn.Wait(1.2f);
		Assert.True(again == null);
		NoErrors();
	}
}
