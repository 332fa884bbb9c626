using UnityEngine;
using UnityEngine.UI;
using Welmerio.Menu;
using Welmerio.System;
using Xunit;

// The first main menu (Welmerio_MainMenu, which no scene of the start holds any more), built as its scene held it:
// the panels, the profile name field, and the camera moving between its positions. Its buttons call the methods below.
public class OldMainMenuTests : MenuTest
{
	static Welmerio_MainMenu Build()
	{
		Boot();
		Click("Brightness");
		Welmerio_MainMenu menu = StandIn.Build(() =>
		{
			GameObject go = Host.Canvas("OldMainMenu");
			Welmerio_MainMenu m = Host.Add<Welmerio_MainMenu>(go);
			m.MenuCanvas = go.GetComponent<CanvasGroup>();
			m.CameraPositions = new[] { Host.Obj("Front").transform, Host.Obj("Options").transform };
			m.CameraPositions[1].position = new Vector3(0f, 2f, 10f);
			Host.Obj("Text", m.ContinueBtn.transform, true).AddComponent<Text>();
			return m;
		});
		StandIn.Wait(2.5f);
		return menu;
	}

	static void Saved()
	{
		Welmerio_ProfileManager.Instance.ClearProfile();
		Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves = 1;
		Welmerio_ProfileManager.Instance.CurrentProfile.LastScene = Welmerio_SystemStates.Scenes.F_Forest;
	}

	// Options hide the menu and move the camera to the next position; closing them brings both back.
	[Fact]
	public void OptionsMoveTheCameraAndComeBack()
	{
		Welmerio_MainMenu menu = Build();
		Assert.Equal(Welmerio_SystemStates.GameState.MainMenu, State);
		menu.SelectOptionsMenu();
		Assert.False(menu.GetComponent<Canvas>().enabled);
		StandIn.Wait(4f);
		Assert.Equal(10f, menu.cameraTransform.position.z, 0);
		Press("UI-CANCEL", 6f);
		Assert.True(menu.GetComponent<Canvas>().enabled);
		Assert.Equal(1f, menu.MainMenuCanvas.alpha);
		Assert.Equal(0f, menu.cameraTransform.position.z, 0);
		NoErrors();
	}

	// With no save a new game starts at once; with one it asks first, and cancel keeps the menu.
	[Fact]
	public void NewGameAsksFirstOnlyOverASave()
	{
		Welmerio_MainMenu menu = Build();
		Saved();
		menu.NewGameMenu();
		StandIn.Wait(1f);
		Assert.Equal(1f, menu.ConfirmNewGameCanvas.alpha);
		Press("UI-CANCEL");
		Assert.Equal(0f, menu.ConfirmNewGameCanvas.alpha);
		Assert.True(menu.MainMenuCanvas.interactable);
		menu.NewGameMenu();
		StandIn.Wait(1f);
		Press("UI-ACCEPT-SECONDARY", 6f);
		Assert.Equal("B_TheStrand", Scene);
		NoErrors();
	}

	[Fact]
	public void NewGameWithNoSaveStartsAtTheStrand()
	{
		Welmerio_MainMenu menu = Build();
		menu.NewGameMenu();
		StandIn.Wait(6f);
		Assert.Equal("B_TheStrand", Scene);
		Assert.Equal(0, Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves);
		NoErrors();
	}

	// Continue is offered and taken only with a save.
	[Fact]
	public void ContinueNeedsASave()
	{
		Welmerio_MainMenu menu = Build();
		menu.CheckProfileSave();
		Assert.False(menu.ContinueBtn.enabled);
		menu.ContinueGameMenu();
		StandIn.Wait(4f);
		Assert.Equal("A_Menu", Scene);
		Saved();
		menu.CheckProfileSave();
		Assert.True(menu.ContinueBtn.enabled);
		menu.ContinueGameMenu();
		StandIn.Wait(6f);
		Assert.Equal("F_Forest", Scene);
		NoErrors();
	}

	// A new profile's name needs two letters; one given locks the field a moment, then the panel closes. Cancel goes back
	// to the profiles.
	[Fact]
	public void ANewProfileNeedsANameOfTwoLetters()
	{
		Welmerio_MainMenu menu = Build();
		menu.GotoNewProfile();
		StandIn.Wait(1f);
		menu.ProfileInput.text = "J";
		Press("UI-ACCEPT-SECONDARY", 0.1f);
		Assert.True(menu.ProfileInput.interactable);
		menu.ProfileInput.text = "Jo_é!";
		Press("UI-ACCEPT-SECONDARY", 0.1f);
		Assert.False(menu.ProfileInput.interactable);
		Assert.False(menu.SaveProfileBtn.interactable);
		StandIn.Wait(2f);
		Assert.True(menu.ProfileInput.interactable);
		Assert.Equal(0f, menu.NewProfileCanvas.alpha);

		menu.GotoNewProfile();
		Assert.Equal(string.Empty, menu.ProfileInput.text);
		StandIn.Wait(1f);
		Press("UI-CANCEL");
		Assert.Equal(0f, menu.NewProfileCanvas.alpha);
		Assert.Equal(1f, menu.ProfilesMenuCanvas.alpha);
		NoErrors();
	}

	// Deleting a profile locks its buttons a moment and goes back to the profiles; cancel goes back to the menu.
	[Fact]
	public void DeleteProfileConfirmsOrGoesBack()
	{
		Welmerio_MainMenu menu = Build();
		menu.DeleteProfileOptionMenu();
		StandIn.Wait(1f);
		Press("UI-CANCEL", 1f);
		Assert.Equal(0f, menu.DeleteProfileCanvas.alpha);
		Assert.True(menu.MainMenuCanvas.interactable);
		menu.DeleteProfileOptionMenu();
		StandIn.Wait(1f);
		Press("UI-ACCEPT-SECONDARY", 0.1f);
		Assert.False(menu.DelBtn.interactable);
		StandIn.Wait(4f);
		Assert.True(menu.DelBtn.interactable);
		Assert.Equal(0f, menu.DeleteProfileCanvas.alpha);
		Assert.Equal(1f, menu.ProfilesMenuCanvas.alpha);
		NoErrors();
	}

	[Fact]
	public void CreditsLoadTheCreditsScene()
	{
		Welmerio_MainMenu menu = Build();
		menu.GoToCredits();
		Assert.False(menu.MenuCanvas.interactable);
		StandIn.Wait(3f);
		Assert.Equal("O_Credits", Scene);
		Assert.True(Posted("stop_sx_amb_menu_a"));
		NoErrors();
	}
}
