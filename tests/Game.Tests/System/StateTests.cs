using System.Linq;
using Rewired;
using Steamworks;
using UnityEngine;
using Welmerio.System;
using Xunit;
using Banks = Welmerio.System.Welmerio_WiseBankLoader.Banks;

// The game state and the cursor, focus and pause, quitting, room locations and their sound, and the sound banks.
public class StateTests : SystemTest
{
	static bool CursorShown
	{
		get { return Cursor.visible && Cursor.lockState == CursorLockMode.None; }
	}

	// Playing hides and locks the cursor; a screen that asks for the mouse shows it while the mouse and keyboard are
	// used, not while a joystick is.
	[Fact]
	public void TheCursorFollowsTheStateAndTheDevice()
	{
		Play();
		StandIn.Step();
		Assert.False(Cursor.visible);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Welmerio_SaveSlots.Instance.ShowSaveSlots(false, null, null, null);
		StandIn.Step();
		Assert.Equal(Welmerio_SystemStates.GameState.MainMenu, States.CurrentState);
		Assert.True(CursorShown);
		ReInput.UseJoystick(true);
		StandIn.Step(2);
		Assert.Equal(Welmerio_SystemManager.InputState.Joystick, Welmerio_SystemManager.Instance.GetInputState());
		Assert.False(Cursor.visible);
		ReInput.UseJoystick(false);
		StandIn.Step(2);
		Assert.True(CursorShown);
		States.SetPlayingState();
		StandIn.Step();
		Assert.False(Cursor.visible);
		NoErrors();
	}

	// Losing the focus, or the system pausing the game, stops time and pauses every sound while playing; coming back
	// resumes them. In the menus nothing stops.
	[Theory]
	[InlineData("OnApplicationFocus", false)]
	[InlineData("OnApplicationPause", true)]
	public void FocusLossAndPauseStopTheGameWhilePlaying(string message, bool away)
	{
		Play();
		StandIn.IsEditor = false;
		StandIn.SendApplicationMessage(message, away);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("pause_all_sound", AkSoundEngine.Posted.Last().EventName);
		StandIn.SendApplicationMessage(message, !away);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("resume_all_sound", AkSoundEngine.Posted.Last().EventName);
		States.SetMainMenuState();
		StandIn.SendApplicationMessage(message, away);
		StandIn.IsEditor = true;
		Assert.Equal(1f, Time.timeScale);
		Assert.Single(AkSoundEngine.Posted, p => p.EventName == "pause_all_sound");
		NoErrors();
	}

	// Quitting stops the sounds, unloads every bank, shuts Steam down and ends the sound engine a second later (then the
	// process, outside the editor).
	[Fact]
	public void QuittingStopsTheSoundsAndSteam()
	{
		Play();
		Assert.NotEmpty(AkBankManager.LoadedBanks);
		int stat;
		Assert.True(SteamUserStats.GetStat("GET_SWORD", out stat));
		Application.Quit();
		Assert.Equal(Welmerio_SystemStates.GameState.PauseMenu, States.CurrentState);
		Assert.Equal(new[] { "stop_all_sound", "stop_all_sound_gameobject", "stop_all_amb" }, AkSoundEngine.Posted.Skip(AkSoundEngine.Posted.Count - 3).Select(p => p.EventName));
		Assert.Empty(AkBankManager.LoadedBanks);
		Assert.False(SteamUserStats.GetStat("GET_SWORD", out stat));
		Assert.False(StandIn.QuitRequested);
		Assert.True(AkSoundEngine.IsInitialized());
		StandIn.Wait(1.1f);
		Assert.False(AkSoundEngine.IsInitialized());
		NoErrors();
	}

	// A room's trigger: entering records the location (in the profile too) and starts the room's sounds, leaving stops
	// them; the main corridor gives the combat tip the first time only.
	[Fact]
	public void EnteringAndLeavingARoom()
	{
		Collider alex = Play();
		GameObject room = StandIn.Build(() =>
		{
			GameObject go = Host.Obj("MainCorridor");
			go.AddComponent<BoxCollider>().isTrigger = true;
			Welmerio_Localizator localizator = Host.Add<Welmerio_Localizator>(go);
			localizator.ObjectLocation = Welmerio_SystemStates.Location.House_MainCorridor;
			GameObject sound = Host.Obj("RoomSound", go.transform);
			Host.Obj("play_sx_amb_corridor", sound.transform).AddComponent<AkGameObj>();
			Host.Obj("sx_clock_ticking", sound.transform).AddComponent<AkGameObj>();
			localizator.SoundRoom = Host.Add<Welmerio_SoundRoom>(sound);
			return go;
		});
		room.SendMessage("OnTriggerEnter", alex);
		Assert.Equal(Welmerio_SystemStates.Location.House_MainCorridor, States.CurrentLocation);
		Assert.Equal(Welmerio_SystemStates.Location.House_MainCorridor, Profiles.CurrentProfile.LastLocation);
		Assert.True(Posted("play_sx_amb_corridor"));
		Assert.True(Posted("sx_clock_ticking"));
		StandIn.Wait(1f);
		Assert.Equal("Combat tip", Tip);
		Assert.True(Profiles.VisualizedGuide("CombatTip0"));

		room.SendMessage("OnTriggerExit", alex);
		Assert.True(Posted("stop_sx_amb_corridor"));
		Assert.True(AkSoundEngine.Posted.Single(p => p.EventName == "sx_clock_ticking").Stopped);
		StandIn.Wait(16f);
		room.SendMessage("OnTriggerEnter", alex);
		StandIn.Wait(1f);
		Assert.Equal(0f, Welmerio.IGUI.Welmerio_HelperMessage.Instance.TipHelperCanvas.alpha);
		Assert.Single(Profiles.CurrentProfile.GuidesAndTips);
		NoErrors();
	}

	// Banks load once by name, unload with their ambience stopped; the scenes' banks go and the shared ones stay; then all.
	[Fact]
	public void SoundBanksLoadAndUnload()
	{
		Play();
		Welmerio_WiseBankLoader banks = Welmerio_WiseBankLoader.Instance;
		banks.Load(Banks.forest);
		banks.Load(Banks.forest);
		banks.Load(Banks.vx_ingame_04);
		Assert.True(banks.IsBankLoaded(Banks.forest));
		Assert.Contains("soundbank_forest", AkBankManager.LoadedBanks);
		banks.Unload(Banks.forest);
		Assert.True(Posted("stop_sx_amb_forest_main"));
		Assert.DoesNotContain("soundbank_forest", AkBankManager.LoadedBanks);
		Assert.False(banks.IsBankLoaded(Banks.forest));
		banks.UnloadAllScenes();
		Assert.Equal(new[] { "soundbank_UI", "soundbank_mainmenu", "soundbank_music", "soundbank_player", "soundbank_universal" }, AkBankManager.LoadedBanks.OrderBy(b => b, System.StringComparer.Ordinal));
		banks.UnloadAll();
		Assert.Empty(AkBankManager.LoadedBanks);
		NoErrors();
	}
}
