/*
 * Tests drive the inventory through pressed actions, reading back the game state, panel
 * visibility, the selected slot and posted sounds. Each test starts from Play, which leaves the
 * game in Playing with the backpack collected, and ends with NoErrors. Slot finds a slot by name,
 * and Stick gives the first shown slot the selection that the later assertions read.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Welmerio.System;
using Xunit;

// The inventory and its slots: opened with "Inventory" while the backpack is carried, its panels, inspection, pages,
// and a carried item used on what the player stands at.
public class InventoryTests : ItemsTest
{
	static Welmerio_Inventory Inventory
	{
		get { return Welmerio_Inventory.Instance; }
	}

	static GameObject Slot(string name)
	{
		// Inactive children are searched too, so an uncollected slot is still found and its
		// activeSelf can be asserted false. First throws if no slot has the name.
		return Inventory.GetComponentsInChildren<Welmerio_InventoryItem>(true).First(s => s.name == name).gameObject;
	}

	// The pad's stick picks the first slot shown when nothing is selected.
	static void Stick()
	{
		// The axis is held for one step and then let go, and the short wait lets the selection
		// settle before it is read.
		ReInput.SetAxis("UI-VERTICAL", -1f);
		StandIn.Step();
		ReInput.SetAxis("UI-VERTICAL", 0f);
		StandIn.Wait(0.2f);
	}

	[Fact]
	public void TheInventoryOpensWithTheBackpackShowsWhatIsCarriedChangesPanelsAndCloses()
	{
		Play();
		Profile.CollectObject(Welmerio_Object.Id.Book2);
		Profile.CollectPage(7);
		Press("Inventory");
		Assert.Equal(Welmerio_SystemStates.GameState.Inventory, State);
		Assert.True(Inventory.IsVisible && Inventory.CanControll);
		Assert.True(Posted("play_sx_int_item_backpack_open"));
		Assert.True(Slot("Book2").activeSelf);
		Assert.False(Slot("Book1").activeSelf);

		Stick();
		// The backpack is carried from the start, so it is the first slot shown.
		Assert.Equal(Slot("Backpack"), EventSystem.current.currentSelectedGameObject);
		Assert.Equal("Backpack", Inventory.ObjectInfoText.text);

		// From Objects, UI-NEXT goes to Pages, and two UI-PREVs from Pages reach Extra, so the
		// panels run Extra, Objects, Pages.
		Press("UI-NEXT");
		Assert.Equal(Welmerio_Inventory.Panels.Pages, Inventory.CurrentPanel);
		Assert.True(Inventory.PagessPanel.activeSelf && !Inventory.ObjectsPanel.activeSelf);
		// Only collected pages are shown: page 7 was collected, page 8 was not.
		Assert.True(Slot("Page7").activeSelf);
		Assert.False(Slot("Page8").activeSelf);
		Press("UI-PREV");
		Press("UI-PREV");
		Assert.Equal(Welmerio_Inventory.Panels.Extra, Inventory.CurrentPanel);
		Press("UI-NEXT");

		Press("UI-CANCEL");
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(Inventory.IsVisible);
		Assert.True(Posted("play_sx_ui_back"));
		// "Inventory" closes it too.
		Press("Inventory");
		Assert.True(Inventory.IsVisible);
		Press("Inventory");
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void WithoutTheBackpackTheInventoryStaysShut()
	{
		Play();
		// The Collected flag is cleared in the profile itself, because Play always starts with the
		// backpack collected.
		Profile.CurrentProfile.Objects[(int)Welmerio_Object.Id.Backpack].Collected = false;
		Press("Inventory");
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(Inventory.IsVisible);
		NoErrors();
	}

	[Fact]
	public void ACarriedObjectIsInspectedInItsMessageAndTheInventoryComesBack()
	{
		Play();
		Press("Inventory");
		Stick();
		// UI-INSPECT on the selected backpack shows it as a message with the 3D item camera on.
		Press("UI-INSPECT");
		Assert.Equal(Welmerio_SystemStates.GameState.ShowItem, State);
		Assert.Equal("Backpack", Welmerio_Message.Instance.Message.text);
		Assert.True(Welmerio_UI3DItem.Instance.GetComponent<Camera>().enabled);
		// Cancel belongs to the message while it shows.
		Press("UI-CANCEL");
		Assert.True(Inventory.IsVisible);

		// The one-second wait lets the message close before the state and the restored selection
		// are checked.
		Press("UI-ACCEPT", 1f);
		Assert.False(Welmerio_Message.Instance.IsVisible);
		Assert.Equal(Welmerio_SystemStates.GameState.Inventory, State);
		Assert.Equal(Slot("Backpack"), EventSystem.current.currentSelectedGameObject);
		Press("UI-CANCEL");
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void ACollectedPageIsReadFromThePagesPanel()
	{
		Play();
		Profile.CollectPage(12);
		Press("Inventory");
		Press("UI-NEXT");
		Stick();
		// Submitting the first page slot opens that page's message.
		EventSystem.current.Submit();
		StandIn.Wait(0.5f);
		Assert.True(Welmerio_Message.Instance.IsVisible);
		Assert.Equal("Page 12", Welmerio_Message.Instance.PageMessageTitle.text);
		// The inventory stays visible but has alpha 0 while the page is read, and it returns to
		// alpha 1 when the page is closed.
		Assert.Equal(0f, Inventory.GetComponent<CanvasGroup>().alpha);

		Press("UI-CANCEL", 1f);
		Assert.False(Welmerio_Message.Instance.IsVisible);
		Assert.True(Inventory.IsVisible);
		Assert.Equal(1f, Inventory.GetComponent<CanvasGroup>().alpha);
		Assert.Equal(Welmerio_SystemStates.GameState.Inventory, State);
		// Page 12 makes Alex sigh when it is put away.
		Assert.True(Posted("play_vx_alex_wild_sigh"));
		NoErrors();
	}

	[Fact]
	public void AnItemWithNothingToTakeItSaysSoAndStays()
	{
		Play();
		Press("Inventory");
		// The backpack cannot be used here, so the inventory stays open and shows a usage message.
		Click("Backpack");
		StandIn.Wait(0.3f);
		Assert.True(Inventory.IsVisible);
		Assert.Equal("Cant use it right now", Inventory.MessageUsageText.text);
		Assert.True(Posted("play_sx_ui_negative"));
		StandIn.Wait(2f);
		// After two seconds the usage message is empty again.
		Assert.Equal("", Inventory.MessageUsageText.text);
		NoErrors();
	}

	// The gas gallon, carried, is used on the generator the player stands at; the generator asks to start.
	[Fact]
	public void AnItemUsedOnAPuzzleFromTheInventory()
	{
		Play();
		// Two gallons are collected so that one remains after use, and the count check expects 1.
		Profile.CollectObject(Welmerio_Object.Id.GasGallon, 2);
		Welmerio_Puzzle_Generator generator = StandIn.Build(() =>
		{
			Welmerio_Puzzle_Generator g = Host.Add<Welmerio_Puzzle_Generator>(Host.Obj("Generator"));
			g.Id = Welmerio_Puzzle.PuzzleId.GeneratorOne;
			g.GeneratorOn = Host.Add<Welmerio_GeneratorOn>(Host.Obj("GeneratorOn", g.transform));
			// PlayOnStart is off, so the generator does not start by itself before the puzzle is
			// solved.
			g.GeneratorOn.PlayOnStart = false;
			return g;
		});
		Welmerio_Puzzle_Activator activator = Place<Welmerio_Puzzle_Activator>("GeneratorActivator", 1f, a => a.Puzzle = generator);
		StandIn.Wait(1.5f);
		Enter(activator);
		// Interact inside the activator's trigger opens the inventory rather than acting directly.
		Press("Interact");
		Assert.Equal(Welmerio_SystemStates.GameState.Inventory, State);

		// Clicking the gallon fuels the generator, closes the inventory and asks the yes-or-no
		// question.
		Click("GasGallon");
		StandIn.Wait(0.6f);
		Assert.False(Inventory.IsVisible);
		Assert.True(Profile.CurrentProfile.GeneratorOneHasFuel);
		Assert.Equal(1, Profile.GetObjectCount(Welmerio_Object.Id.GasGallon));
		Assert.Equal(Welmerio_SystemStates.GameState.Question, State);
		Assert.Equal("Generator turn on", Welmerio_YesOrNoPrompt.Instance.Question.text);

		Press("UI-ACCEPT", 1f);
		Assert.True(Profile.IsPuzzleSolved(Welmerio_Puzzle.PuzzleId.GeneratorOne));
		Assert.True(Posted("play_sx_env_generator_start"));
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}
}
