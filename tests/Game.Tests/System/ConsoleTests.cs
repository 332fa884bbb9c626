using Rewired;
using UnityEngine;
using Welmerio.Player;
using Welmerio.System;
using Xunit;

// The developer console: opened while playing, locked until a player's password is typed, then its commands by name
// or number, and the history.
public class ConsoleTests : SystemTest
{
	static Welmerio_Console Console
	{
		get { return Object.FindObjectOfType<Welmerio_Console>(); }
	}

	static void Open()
	{
		ReInput.Press("UI-CONSOLE");
		StandIn.Wait(0.2f);
	}

	// A line typed into the console's field and entered; returns what the console printed for it.
	static string Enter(string line)
	{
		string before = Console.TextBox.text;
		Console.CommandInput.Type(line + "\n");
		Input.PressKey(KeyCode.Return);
		StandIn.Wait(0.2f);
		return Console.TextBox.text.Substring(before.Length);
	}

	static string Recall(KeyCode key)
	{
		Input.PressKey(key);
		StandIn.Wait(0.2f);
		return Console.CommandInput.text;
	}

	static Welmerio_Player.PlayerStates Alex
	{
		get { return Welmerio_PlayerControl.Instance.PStates; }
	}

	[Fact]
	public void TheConsoleRunsItsCommandsOnceUnlocked()
	{
		Play();
		Open();
		Assert.Equal(Welmerio_SystemStates.GameState.Console, States.CurrentState);
		Assert.Contains("Enter the password", Console.TextBox.text);
		Assert.Contains("Wrong password", Enter("UNLIMITED LIFE"));
		Assert.False(Alex.CHE_MaximumLife);
		Assert.Contains("Console unlocked", Enter("78333266"));
		string list = Enter("?");
		Assert.Contains("[1] </color> <color=>UNLIMITED LIFE", list);
		Assert.Contains("[6] </color> <color=>STATUS", list);
		Assert.Contains("Unlimited Life ON", Enter("1"));
		Assert.True(Alex.CHE_MaximumLife);
		Assert.Contains("Unlimited Life </color><color=>OFF", Enter("UNLIMITED LIFE"));
		Assert.False(Alex.CHE_MaximumLife);
		Assert.Contains("Status Enabled!", Enter("STATUS"));
		Assert.True(Welmerio_SystemManager.Instance.SHOW_STS);

		// The history recalls the commands run, by name: up steps from the oldest towards the newest, down back.
		Assert.Equal(new[] { "UNLIMITED LIFE", "UNLIMITED LIFE", "STATUS", "STATUS" }, new[] { Recall(KeyCode.UpArrow), Recall(KeyCode.UpArrow), Recall(KeyCode.UpArrow), Recall(KeyCode.UpArrow) });
		Assert.Equal(new[] { "UNLIMITED LIFE", "UNLIMITED LIFE", "?" }, new[] { Recall(KeyCode.DownArrow), Recall(KeyCode.DownArrow), Recall(KeyCode.Keypad2) });

		ReInput.Press("UI-CANCEL");
		StandIn.Step();
		Assert.Equal(Welmerio_SystemStates.GameState.Console, States.CurrentState);
		StandIn.Wait(0.3f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
		NoErrors();
	}

	// Each registered command on the player, its camera and the system; names are exact, numbers within the list.
	[Theory]
	[InlineData("MAXIMUM BATTERY", "Unlimited Flashlight ON")]
	[InlineData("3", "Hiding alex!")]
	[InlineData("ENABLE/DISABLE FREE CAMERA", "Free camera enabled!")]
	[InlineData("5", "FPS Counter Enabled!")]
	[InlineData("status", "]Command status not found")]
	[InlineData("7", "]Command 7 not found")]
	[InlineData("KillAlex", "]Command KillAlex not found")]
	public void Commands(string command, string printed)
	{
		Play();
		Open();
		Enter("4722352");
		Assert.Contains(printed, Enter(command));
		Welmerio_PlayerControl alex = Welmerio_PlayerControl.Instance;
		Assert.Equal(new[] { command == "MAXIMUM BATTERY", command == "3", command == "ENABLE/DISABLE FREE CAMERA", command == "5" },
			new[] { alex.PStates.CHE_MaximumFlashlight, !alex.PlayerMeshRenderer[0].enabled, alex.PComponents.Camera.FreeCameraEnabled, Welmerio_SystemManager.Instance.SHOW_FPS });
		NoErrors();
	}

	// The console opens only while playing; its cheats need a living player.
	[Fact]
	public void TheConsoleNeedsPlayAndALivingPlayer()
	{
		Play();
		States.SetMainMenuState();
		Open();
		Assert.Equal(Welmerio_SystemStates.GameState.MainMenu, States.CurrentState);
		Assert.Equal(0f, Console.GetComponent<CanvasGroup>().alpha);

		States.SetPlayingState();
		Open();
		Enter("6284387");
		Alex.IsDying = true;
		Assert.Contains("The player must be alive", Enter("UNLIMITED LIFE"));
		Assert.False(Alex.CHE_MaximumLife);
		NoErrors();
	}

	// STATUS shows the status panel: the live profile's deaths, pages and objects every two seconds, or a slot's.
	[Fact]
	public void StatusShowsTheProfilesPanel()
	{
		Play();
		Profiles.CollectPage(3);
		Profiles.CurrentProfile.TotalDeath = 2;
		Welmerio_SystemManager.Instance.SaveProfile(1);
		Profiles.CollectObject(Welmerio.Interaction.Welmerio_Object.Id.Flashlight);
		Open();
		Enter("78333266");
		Enter("STATUS");
		Welmerio_UIStatus status = Object.FindObjectOfType<Welmerio_UIStatus>();
		Assert.True(status.gameObject.activeInHierarchy);
		StandIn.Wait(2.1f);
		Assert.Equal(new[] { "TEMPORARY", "Deaths: 2", "Pages: 1", "Objects: 3" }, new[] { status.Slotname.text, status.Deaths.text, status.Pages.text, status.Objects.text });
		status.Slot = 1;
		StandIn.Wait(2.1f);
		Assert.Equal(new[] { "Slot 1", "Deaths: 2", "Pages: 1", "Objects: 2" }, new[] { status.Slotname.text, status.Deaths.text, status.Pages.text, status.Objects.text });
		Enter("6");
		Assert.False(status.gameObject.activeInHierarchy);
		NoErrors();
	}
}
