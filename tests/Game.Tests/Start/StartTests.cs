/*
 * Drives the game's start through its main menu and checks each job it offers: the scene and state
 * after boot, the settings file written on a first run and read on a second, a saved slot
 * continued, an option kept, and the trip to the credits and back. Several tests set the host up
 * again on the same persistent data folder between two boots, so the second boot sees what the
 * first saved. The typed-session test feeds lines through Program.Run one frame at a time. The
 * quit test runs Start.dll as a separate process and reads its redirected output.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.System;
using Xunit;

// The jobs the start reaches: boot, new game (into play in the house), continue, options, credits and quit.
public class StartTests : GameTest
{
	/// <summary>
	/// Reads the states singleton on every access, so a check made after a wait sees the state at
	/// that moment.
	/// </summary>
	static Welmerio_SystemStates.GameState State
	{
		get { return Welmerio_SystemStates.Instance.CurrentState; }
	}

	[Fact]
	public void BootCreatesTheSettingsAndReadsThemBackOnTheNextRun()
	{
		Boot();
		Assert.Equal("A_Menu", Scene);
		Assert.Equal(Welmerio_SystemStates.GameState.MainMenu, State);
		Assert.Equal("EN", Welmerio_SystemManager.Instance.LanguageDefinition.Language);
		Assert.True(Posted("play_mx_menu_theme"));
		Assert.True(File.Exists(Path.Combine(StandIn.PersistentDataPath, "welmerio_legacy.settings")));
		// The first run asks for the brightness; saving it marks the settings as changed.
		Assert.True(Find("BrightnessPanel").activeSelf);
		Click("Brightness");
		NoErrors();

		// Setting the host up again on the folder the first boot wrote to makes the next Boot a
		// new run that reads that settings file back.
		string data = StandIn.PersistentDataPath;
		Host.Setup(data);
		Boot();
		Assert.True(Welmerio_ProfileManager.Instance.CurrentProfileCfg.Changed);
		Assert.True(Find("MainMenuPanel").activeSelf);
		// No profile was saved into this folder, so Continue stays disabled; after SaveProfile in
		// ContinueLoadsTheSavedSlotsLastScene it is enabled.
		Assert.False(Find("Continue").GetComponent<Button>().interactable);
		NoErrors();
	}

	[Fact]
	public void NewGameClearsTheProfileAndLoadsTheStrand()
	{
		Boot();
		Click("Brightness");
		// No profile exists until New Game creates one, with no deaths and the house as its last
		// scene, although the strand is what loads.
		Assert.Null(Welmerio_ProfileManager.Instance.CurrentProfile);
		Click("NewGame");
		StandIn.Wait(6f);
		Assert.Equal("B_TheStrand", Scene);
		Assert.Equal(0, Welmerio_ProfileManager.Instance.CurrentProfile.TotalDeath);
		Assert.Equal(Welmerio_SystemStates.Scenes.D_House, Welmerio_ProfileManager.Instance.CurrentProfile.LastScene);
		NoErrors();
	}

	// The README's session: the typed lines stand in for the strand's timeline, the bed clips and the controller.
	[Fact]
	public void ANewGameTypedFromTheMenuGetsUpInTheHouseAndPausesAndPlaysOn()
	{
		Boot();
		Type("click Brightness", "click NewGame", "wait 6", "send SystemManager LoadHouse", "wait 8", "send Alex _eventBedWaitInput", "wait 3",
			"axis Move Vertical 1", "wait 1", "send Alex _eventGetUpFromBed", "anim Alex Locomotion.Idle", "axis Move Vertical 0");
		Assert.Equal("D_House", Scene);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Type("press Pause", "wait 1");
		Assert.Equal(Welmerio_SystemStates.GameState.PauseMenu, State);
		Type("press UI-CANCEL", "wait 1");
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	// Each line as the start reads it: run, then a frame.
	static void Type(params string[] lines)
	{
		foreach (string line in lines)
		{
			// A false result from Run fails the test on that line; the Step after each line gives
			// the game a frame to act before the next.
			Assert.True(Program.Run(line));
			StandIn.Step();
		}
	}

	[Fact]
	public void ContinueLoadsTheSavedSlotsLastScene()
	{
		Boot();
		Click("Brightness");
		// A game played and saved in slot C, at the backyard.
		Welmerio_ProfileManager.Instance.ClearProfile();
		Welmerio_ProfileManager.Instance.CurrentProfile.LastScene = Welmerio_SystemStates.Scenes.E_Backyard;
		// Slot index 2 is the third slot, which the menu shows as SlotC.
		Welmerio_SystemManager.Instance.SaveProfile(2);

		Host.Setup(StandIn.PersistentDataPath);
		Boot();
		Assert.True(Find("Continue").GetComponent<Button>().interactable);
		Click("Continue");
		StandIn.Wait(1f);
		Click("SlotC");
		StandIn.Wait(8f);
		Assert.Equal("E_Backyard", Scene);
		NoErrors();
	}

	[Fact]
	public void OptionsOpenAndCloseFromTheMainMenuAndSaveAChange()
	{
		Boot();
		Click("Brightness");
		Click("Settings");
		StandIn.Wait(1f);
		bool subtitles = Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShowSubtitle;
		Click("ShowSubtitle");
		Rewired.ReInput.Press("UI-CANCEL");
		StandIn.Wait(3f);
		Assert.True(Find("MainMenuPanel").activeSelf);

		Host.Setup(StandIn.PersistentDataPath);
		Boot();
		Assert.Equal(!subtitles, Welmerio_ProfileManager.Instance.CurrentProfileCfg.ShowSubtitle);
		NoErrors();
	}

	[Fact]
	public void CreditsReturnToTheMainMenu()
	{
		Boot();
		Click("Brightness");
		Click("Credits");
		StandIn.Wait(4f);
		Assert.Equal("O_Credits", Scene);
		Assert.True(Posted("play_mx_menu_credits"));
		StandIn.Wait(5f);
		Rewired.ReInput.Press("UI-ACCEPT");
		StandIn.Wait(6f);
		Assert.Equal("A_Menu", Scene);
		NoErrors();
	}

	// ExitGame ends the process itself, so the start runs as its own process here.
	[Fact]
	public void QuitEndsTheProcess()
	{
		// The child process gets this test's data folder through --data, and it looks for
		// Start.dll in the test's base directory.
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "Start.dll --data " + StandIn.PersistentDataPath)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			WorkingDirectory = System.AppContext.BaseDirectory,
		};
		using (Process start = Process.Start(info))
		try
		{
			// All the lines are queued at once; the 12-second wait gives the child's boot time to
			// finish before the clicks.
			start.StandardInput.WriteLine("wait 12");
			start.StandardInput.WriteLine("click Brightness");
			start.StandardInput.WriteLine("click Quit");
			start.StandardInput.WriteLine("wait 1");
			start.StandardInput.WriteLine("state");
			// The limit is sixty seconds in milliseconds. Calling ReadToEnd only after the exit
			// returns the child's whole output.
			Assert.True(start.WaitForExit(60000));
			string output = start.StandardOutput.ReadToEnd();
			Assert.Contains("> click Quit", output);
			// The process ends at Quit, so the later state line is never run and nothing printed
			// for it appears.
			Assert.DoesNotContain("state ", output);
		}
		finally
		{
			// If an assertion failed before the exit, the child is killed so it does not outlive
			// the test.
			if (!start.HasExited)
				start.Kill();
		}
	}
}
