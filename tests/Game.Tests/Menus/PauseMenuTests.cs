using System.Linq;
using UnityEngine;
using Welmerio.Menu;
using Welmerio.Player;
using Welmerio.System;
using Xunit;

// The pause menu: "Pause" while playing opens it, and continue, cancel, the options, quit and death leave it.
public class PauseMenuTests : MenuTest
{
	static Welmerio_InGameMenu Menu
	{
		get { return Welmerio_InGameMenu.Instance; }
	}

	static Animator Alex
	{
		get { return Welmerio_PlayerControl.Instance.PComponents.Animator; }
	}

	[Fact]
	public void PauseOpensTheMenuAndContinueResumes()
	{
		Play();
		Press("Pause", 1f);
		Assert.Equal(Welmerio_SystemStates.GameState.PauseMenu, State);
		Assert.True(Menu.GetComponent<Canvas>().enabled);
		Assert.Equal(1f, Menu.MenuCanvas.alpha);
		Assert.True(Posted("pause_all_sound"));
		Assert.Equal(0f, Alex.speed);
		Assert.Equal("Continue", Menu.ContinueText.text);
		Click("ContinueButton");
		StandIn.Wait(1f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(Menu.GetComponent<Canvas>().enabled);
		Assert.True(Posted("resume_all_sound"));
		Assert.Equal(1f, Alex.speed);
		NoErrors();
	}

	// UI-CANCEL closes the menu, but not while the options are open nor for half a second after they close.
	[Fact]
	public void CancelClosesTheMenuButNotFromTheOptions()
	{
		Play();
		Press("Pause", 1f);
		Click("OptionsButton");
		StandIn.Wait(1.5f);
		Assert.Equal(1f, Options.GetComponent<CanvasGroup>().alpha);
		Press("UI-CANCEL", 0.3f);
		Assert.Equal(0f, Options.GetComponent<CanvasGroup>().alpha);
		Press("UI-CANCEL", 0.1f);
		StandIn.Wait(2f);
		Assert.Equal(Welmerio_SystemStates.GameState.PauseMenu, State);
		Assert.True(Menu.GetComponent<Canvas>().enabled);
		Press("UI-CANCEL", 1f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(Menu.GetComponent<Canvas>().enabled);
		NoErrors();
	}

	[Fact]
	public void QuitReturnsToTheMainMenu()
	{
		Play();
		Press("Pause", 1f);
		Click("QuitButton");
		Assert.True(AkSoundEngine.Posted.All(p => p.Stopped || p.EventName == "play_sx_ui_click"));
		StandIn.Wait(10f);
		Assert.Equal("A_Menu", Scene);
		Assert.Equal(Welmerio_SystemStates.GameState.MainMenu, State);
		Assert.True(Find("MainMenuPanel").activeSelf);
		Assert.False(Menu.GetComponent<Canvas>().enabled);
		NoErrors();
	}

	// The player dying while paused closes the menu; the game-over menu follows.
	[Fact]
	public void DeathClosesTheMenu()
	{
		Play();
		Press("Pause", 1f);
		Welmerio_PlayerControl.Instance.PDamage.Die();
		StandIn.Wait(1f);
		Assert.False(Menu.GetComponent<Canvas>().enabled);
		Assert.True(Posted("resume_all_sound"));
		StandIn.Wait(7f);
		Assert.Equal(Welmerio_SystemStates.GameState.GameOverMenu, State);
		NoErrors();
	}

	// Pause is read only while playing.
	[Fact]
	public void PauseIsNotReadOutsidePlay()
	{
		Play();
		Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Cutscene);
		Press("Pause", 1f);
		Assert.Equal(Welmerio_SystemStates.GameState.Cutscene, State);
		Assert.False(Menu.GetComponent<Canvas>().enabled);
		NoErrors();
	}
}
