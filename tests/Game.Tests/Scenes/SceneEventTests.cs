using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// Scene events: the radio's replies from Nina and the blinking phone light of her messages.
public class SceneEventTests : SceneTest
{
	static Welmerio_SceneEvent_INGAME4 Radio()
	{
		Welmerio_SceneEvent_INGAME4 radio = Build<Welmerio_SceneEvent_INGAME4>("Radio", r =>
		{
			r.Id = Welmerio_SceneEvent.EventId.NinaReplies;
			r.IntensityOvertime = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		});
		StandIn.Step();
		return radio;
	}

	static Welmerio_SceneEvent_NinaMessages Phone()
	{
		Welmerio_SceneEvent_NinaMessages phone = Build<Welmerio_SceneEvent_NinaMessages>("Phone", p =>
		{
			p.Id = Welmerio_SceneEvent.EventId.MessagesFromNina;
			p.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		});
		StandIn.Step();
		return phone;
	}

	static void BothTotems()
	{
		Profile.CollectObject(Welmerio_Object.Id.BurningCrimsonTotem, 1);
		Profile.CollectObject(Welmerio_Object.Id.MoonchildTotem, 1);
	}

	// Once both totems are found, the radio is recorded in the profile as it starts: it glows and plays Nina's
	// replies, then stops, unloads their bank and goes. A radio already heard goes as its scene starts.
	[Fact]
	public void TheRadioPlaysNinasRepliesOnceAndIsRecorded()
	{
		Play(Scenes.D_House);
		BothTotems();
		Welmerio_SceneEvent_INGAME4 radio = Radio();
		Assert.False(radio.Executed);
		Enter(radio);
		Assert.True(radio.Executed);
		Assert.True(Profile.IsEventExcuted(Welmerio_SceneEvent.EventId.NinaReplies));
		Assert.Contains("soundbank_vx_ingame_04", AkBankManager.LoadedBanks);
		StandIn.Wait(0.6f);
		Assert.True(Posted("play_vx_0000038413"));
		Assert.NotEqual(Color.clear, radio.RadioMaterial.GetColor("_EmissionColor"));
		StandIn.Wait(4f);
		Assert.True(Posted("play_vx_0000038414"));
		StandIn.Wait(9f);
		Assert.True(Posted("stop_all_vx_ingame_04"));
		Assert.DoesNotContain("soundbank_vx_ingame_04", AkBankManager.LoadedBanks);
		Assert.True(radio == null);

		radio = Radio();
		StandIn.Wait(0.2f);
		Assert.True(radio == null);
		NoErrors();
	}

	// The radio waits for the player with both totems; leaving the scene while it speaks stops it.
	[Fact]
	public void TheRadioWaitsForBothTotemsAndStopsWithItsScene()
	{
		Play(Scenes.D_House);
		Welmerio_SceneEvent_INGAME4 radio = Radio();
		Profile.CollectObject(Welmerio_Object.Id.BurningCrimsonTotem, 1);
		Enter(radio);
		Profile.CollectObject(Welmerio_Object.Id.MoonchildTotem, 1);
		Enter(radio, Find("Floor").GetComponent<Collider>());
		StandIn.Wait(1f);
		Assert.False(radio.Executed);
		Assert.Equal(Color.clear, radio.RadioMaterial.GetColor("_EmissionColor"));

		Enter(radio);
		StandIn.Wait(1f);
		Assert.Equal(Welmerio_SceneEvent.EventStatus.Running, radio.Status);
		Load(Scenes.E_Backyard, Scenes.D_House);
		Assert.True(Posted("stop_all_vx_ingame_04"));
		Assert.DoesNotContain("soundbank_vx_ingame_04", AkBankManager.LoadedBanks);
		NoErrors();
	}

	// The phone light blinks once the player comes by, until Nina's messages are heard; then it goes.
	[Fact]
	public void ThePhoneLightBlinksUntilNinasMessagesAreHeard()
	{
		Play(Scenes.D_House);
		Welmerio_SceneEvent_NinaMessages phone = Phone();
		Light light = phone.PhoneLight;
		StandIn.Wait(3f);
		Assert.True(light.enabled);
		Enter(phone);
		StandIn.Wait(2.1f);
		Assert.False(light.enabled);
		StandIn.Wait(2f);
		Assert.True(light.enabled);
		Assert.True(phone.GetComponent<Collider>() == null);

		Profile.ExecuteEvent(Welmerio_SceneEvent.EventId.MessagesFromNina);
		StandIn.Wait(2.5f);
		Assert.False(light.enabled);
		Assert.True(phone == null);
		Assert.True(light == null);
		NoErrors();
	}

	// The phone light is gone for good once the messages are heard, the light glyph is owned or the jewelry box is
	// solved: as its scene starts, or as the player comes by.
	[Theory]
	[InlineData(0, false)]
	[InlineData(1, false)]
	[InlineData(2, false)]
	[InlineData(0, true)]
	[InlineData(2, true)]
	public void ThePhoneLightIsGoneOnceItsStoryIsPast(int past, bool afterStart)
	{
		Play(Scenes.D_House);
		Welmerio_SceneEvent_NinaMessages phone = afterStart ? Phone() : null;
		if (past == 0)
			Profile.ExecuteEvent(Welmerio_SceneEvent.EventId.MessagesFromNina);
		if (past == 1)
			Profile.UnlockGlyph(Glyphs.Light);
		if (past == 2)
			Profile.SolvePuzzle(Welmerio_Puzzle.PuzzleId.JewelryBox);
		if (afterStart)
			Enter(phone);
		else
			phone = Phone();
		Light light = phone.PhoneLight;
		StandIn.Wait(0.5f);
		Assert.True(phone == null);
		Assert.True(light == null);
		NoErrors();
	}
}
