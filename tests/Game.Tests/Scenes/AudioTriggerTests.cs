using System.Linq;
using UnityEngine;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// The sound triggers: a sound once a profile as the player walks in, and a sound that plays until he does.
public class AudioTriggerTests : SceneTest
{
	static Welmerio_WwiseAudioTrigger Trigger(string play, System.Action<Welmerio_WwiseAudioTrigger> set = null)
	{
		return Build<Welmerio_WwiseAudioTrigger>("AudioTrigger", t =>
		{
			t.Play = play;
			t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			if (set != null)
				set(t);
		});
	}

	static int Count(string eventName)
	{
		return AkSoundEngine.Posted.Count(p => p.EventName == eventName);
	}

	// The player walking in, in play, plays the sound once at the camera and the profile keeps it; the trigger is gone
	// the next time its scene starts.
	[Fact]
	public void TheSoundPlaysOnceAProfile()
	{
		Play(Scenes.D_House);
		Welmerio_WwiseAudioTrigger trigger = Trigger("play_vx_alex_wild_question_location");
		StandIn.Wait(1.2f);
		Enter(trigger, Find("Floor").GetComponent<Collider>());
		States.SetCutsceneState();
		Enter(trigger);
		Assert.Equal(0, Count("play_vx_alex_wild_question_location"));
		States.SetPlayingState();
		Enter(trigger);
		Enter(trigger);
		Assert.Equal(1, Count("play_vx_alex_wild_question_location"));
		Assert.Same(Player.PComponents.Camera.gameObject, AkSoundEngine.Posted.Last(p => p.EventName == "play_vx_alex_wild_question_location").GameObject);
		Assert.True(Shown("Wild question location 01"));
		Assert.True(Profile.HasMusicPlayed("play_vx_alex_wild_question_location"));

		Load(Scenes.D_House);
		trigger = Trigger("play_vx_alex_wild_question_location");
		StandIn.Wait(1.2f);
		Assert.True(trigger == null);
		NoErrors();
	}

	// With a timer the stop event follows and the trigger goes (its end posts the stop again).
	[Fact]
	public void ATimedSoundStopsAndTheTriggerGoes()
	{
		Play(Scenes.D_House);
		Welmerio_WwiseAudioTrigger trigger = Trigger("play_sx_env_wind", t =>
		{
			t.Stop = "stop_sx_env_wind";
			t.Timer = 2f;
			t.Source = Welmerio_WwiseAudioTrigger.SFXAudioSource.GameObject;
		});
		StandIn.Wait(1.2f);
		Enter(trigger);
		Assert.Same(trigger.gameObject, AkSoundEngine.Posted.Last().GameObject);
		StandIn.Wait(1.9f);
		Assert.Equal(0, Count("stop_sx_env_wind"));
		StandIn.Wait(0.3f);
		Assert.True(trigger == null);
		Assert.Equal(2, Count("stop_sx_env_wind"));
		NoErrors();
	}

	// A trigger left to chance plays about one entry in two, is never kept in the profile and plays again ten seconds
	// later.
	[Fact]
	public void AChanceSoundIsNotKeptAndPlaysAgain()
	{
		Play(Scenes.F_Forest);
		Welmerio_WwiseAudioTrigger trigger = Trigger("play_sx_env_owl", t => t.RandomChance = true);
		for (int i = 0; i < 30 && Count("play_sx_env_owl") == 0; i++)
			Enter(trigger);
		Assert.Equal(1, Count("play_sx_env_owl"));
		Enter(trigger);
		Assert.Equal(1, Count("play_sx_env_owl"));
		Assert.False(Profile.HasMusicPlayed("play_sx_env_owl"));
		StandIn.Wait(10f);
		for (int i = 0; i < 30 && Count("play_sx_env_owl") == 1; i++)
			Enter(trigger);
		Assert.Equal(2, Count("play_sx_env_owl"));
		NoErrors();
	}

	// Thebes' line loads its bank and plays a second later, from the trigger's source; not once Thebes is defeated.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ThebesLinePlaysWithItsBankWhileThebesLives(bool defeated)
	{
		Play(Scenes.F_Forest);
		Profile.CurrentProfile.ThebesDefeated = defeated;
		Enter(Trigger("play_vx_0000039680"));
		Assert.Equal(!defeated, AkBankManager.LoadedBanks.Contains("soundbank_vx_ingame_08"));
		StandIn.Wait(1.1f);
		Assert.Equal(defeated ? 0 : 1, Count("play_vx_0000039680"));
		NoErrors();
	}

	// In the subterrain a sound trigger also shows the gaze tip, once a profile.
	[Fact]
	public void TheSubterrainsFirstSoundShowsTheGazeTip()
	{
		Play(Scenes.G_Subterrain);
		Enter(Trigger("play_sx_env_drip"));
		StandIn.Wait(0.6f);
		Assert.True(Shown("Gaze tip"));
		Assert.True(Profile.VisualizedGuide("GazeTip"));
		NoErrors();
	}

	// The second kind plays from its start and stops the first time the player walks in.
	[Fact]
	public void TheSecondKindPlaysUntilThePlayerWalksIn()
	{
		Play(Scenes.F_Forest);
		Welmerio_WwiseAudioTrigger2 trigger = Build<Welmerio_WwiseAudioTrigger2>("AudioTrigger2", t =>
		{
			t.Play = "play_sx_env_radio";
			t.Stop = "stop_sx_env_radio";
		});
		StandIn.Wait(0.9f);
		Assert.Equal(0, Count("play_sx_env_radio"));
		StandIn.Wait(0.2f);
		Assert.Equal(1, Count("play_sx_env_radio"));
		Enter(trigger, Find("Floor").GetComponent<Collider>());
		Assert.Equal(0, Count("stop_sx_env_radio"));
		Enter(trigger);
		Enter(trigger);
		Assert.Equal(1, Count("stop_sx_env_radio"));
		Assert.Same(trigger.gameObject, AkSoundEngine.Posted.Last().GameObject);
		NoErrors();
	}
}
