using System.Linq;
using Steamworks;
using UnityEngine;
using Welmerio.Menu;
using Welmerio.Player;
using Welmerio.System;
using Xunit;

// The game-over menu after the player dies: accept reloads the last save or starts again in the house, counting the
// death; cancel returns to the main menu.
public class GameOverTests : MenuTest
{
	static Welmerio_GameOverMenu Menu
	{
		get { return Welmerio_GameOverMenu.Instance; }
	}

	static void Die()
	{
		Welmerio_PlayerControl.Instance.PDamage.Die();
		StandIn.Wait(7.5f);
	}

	[Fact]
	public void AcceptWithNoSaveStartsAgainInTheHouse()
	{
		Play();
		Die();
		Assert.Equal(Welmerio_SystemStates.GameState.GameOverMenu, State);
		Assert.True(Menu.GetComponent<Canvas>().enabled);
		Assert.Equal(1f, Menu.MenuCanvas.alpha);
		Assert.Equal("Last check point", Menu.ResumeText.text);
		bool unlocked;
		Assert.True(SteamUserStats.GetAchievement("PLAYER_DEATH", out unlocked) && unlocked);
		Press("UI-ACCEPT", 8f);
		Assert.Equal("D_House", Scene);
		Assert.Equal(1, Welmerio_ProfileManager.Instance.CurrentProfile.TotalDeath);
		Assert.False(Menu.GetComponent<Canvas>().enabled);
		NoErrors();
	}

	// With a save, accept offers the slots; one chosen loads its scene with one more death; going back from the
	// slots shows the menu again.
	[Fact]
	public void AcceptWithASaveReloadsTheChosenSlot()
	{
		Play();
		Welmerio_ProfileManager.Instance.CurrentProfile.LastScene = Welmerio_SystemStates.Scenes.F_Forest;
		Welmerio_ProfileManager.Instance.CurrentProfile.TotalDeath = 2;
		Welmerio_SystemManager.Instance.SaveProfile(1);
		Die();
		Press("UI-ACCEPT", 1f);
		Assert.False(Menu.GetComponent<Canvas>().enabled);
		Assert.True(Find("SlotB").activeInHierarchy);
		Press("UI-CANCEL", 0.5f);
		Assert.True(Menu.GetComponent<Canvas>().enabled);
		Press("UI-ACCEPT", 1f);
		Click("SlotB");
		StandIn.Wait(8f);
		Assert.Equal("F_Forest", Scene);
		Assert.Equal(3, Welmerio_ProfileManager.Instance.CurrentProfile.TotalDeath);
		NoErrors();
	}

	[Fact]
	public void CancelReturnsToTheMainMenu()
	{
		Play();
		Die();
		Press("UI-CANCEL", 8f);
		Assert.Equal("A_Menu", Scene);
		Assert.Equal(Welmerio_SystemStates.GameState.MainMenu, State);
		Assert.False(Menu.GetComponent<Canvas>().enabled);
		NoErrors();
	}

	// Nothing is read while the menu fades in.
	[Fact]
	public void NoInputIsReadDuringTheFadeIn()
	{
		Play();
		Welmerio_PlayerControl.Instance.PDamage.Die();
		while (State != Welmerio_SystemStates.GameState.GameOverMenu)
			StandIn.Step();
		Press("UI-ACCEPT", 0.1f);
		Press("UI-CANCEL", 2f);
		Assert.Equal("E_Backyard", Scene);
		Assert.Equal(Welmerio_SystemStates.GameState.GameOverMenu, State);
		NoErrors();
	}
}
