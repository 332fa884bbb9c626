// The host's part: the UI prefabs Welmerio_SystemManager instantiates, as they hold the game's scripts, rows and buttons.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Menu;
using Welmerio.Player;
using Welmerio.System;

public static partial class Host
{
	/// <summary>
	/// Builds the options canvas: four pages of option rows and sliders, plus the resolution button
	/// prefab the options script instantiates.
	/// </summary>
	static GameObject Options()
	{
		GameObject go = Canvas("_GameOptions");
		// Hidden until shown: its input is read only at full alpha.
		go.GetComponent<CanvasGroup>().alpha = 0f;
		Welmerio_GameOptions options = Add<Welmerio_GameOptions>(go);
		// The factory passes a null parent, so the prefab's button sits at the root and carries
		// the resolution-button script beside the Button.
		options.ResolutionBtn = Prefab(() =>
		{
			Button b = Button("ResolutionBtn", null);
			b.gameObject.AddComponent<Welmerio_GameOptionsResButton>();
			return b.gameObject;
		});
		// The rows of each page: a row holds its button or slider, whose first child shows the value.
		Welmerio_GameOptions.OptionButtonType[][] pages =
		{
			new[] { Welmerio_GameOptions.OptionButtonType.VoiceLanguage, Welmerio_GameOptions.OptionButtonType.SubtitleLanguage, Welmerio_GameOptions.OptionButtonType.ShowSubtitle, Welmerio_GameOptions.OptionButtonType.SubtitleSize },
			new[] { Welmerio_GameOptions.OptionButtonType.ScreenResolution, Welmerio_GameOptions.OptionButtonType.Fullscreen, Welmerio_GameOptions.OptionButtonType.VSync, Welmerio_GameOptions.OptionButtonType.TextureResolution, Welmerio_GameOptions.OptionButtonType.Antialiasing },
			new[] { Welmerio_GameOptions.OptionButtonType.Shadows, Welmerio_GameOptions.OptionButtonType.ShadowResolution, Welmerio_GameOptions.OptionButtonType.AmbientOcclusion, Welmerio_GameOptions.OptionButtonType.Motionblur, Welmerio_GameOptions.OptionButtonType.Depthoffield, Welmerio_GameOptions.OptionButtonType.NoiseAndGrain, Welmerio_GameOptions.OptionButtonType.Reflections, Welmerio_GameOptions.OptionButtonType.HDR, Welmerio_GameOptions.OptionButtonType.VolumetricLight, Welmerio_GameOptions.OptionButtonType.ChromaticAberration, Welmerio_GameOptions.OptionButtonType.Bloom },
			new[] { Welmerio_GameOptions.OptionButtonType.InvertCameraX, Welmerio_GameOptions.OptionButtonType.InvertCameraY },
		};
		// A page is its title (whose first child marks it chosen) and its scroll view, off until the page is shown.
		Transform[] titles = { options.General, options.Video, options.Graphics, options.Controls };
		ScrollRect[] views = { options.SCGeneral, options.SCVideo, options.SCGraphics, options.SCControls };
		Transform[] pageRoots = new Transform[4];
		// Index p lines up titles, views and pages, in the order General, Video, Graphics,
		// Controls. pageRoots keeps each content transform for the slider loop below.
		for (int p = 0; p < 4; p++)
		{
			Obj("Chosen", titles[p], true);
			views[p].content = (RectTransform)Obj("Content", views[p].transform, true).transform;
			// Turning the view off does not stop rows from being added under its content, so every
			// page is filled while hidden.
			views[p].gameObject.SetActive(false);
			pageRoots[p] = views[p].content;
			foreach (Welmerio_GameOptions.OptionButtonType type in pages[p])
			{
				// The row "Row"+type is the button's parent. For TextureResolution,
				// b.transform.parent is "RowTextureResolution", so TextureResOption holds the
				// whole row, not only the button.
				Button b = Button(type.ToString(), Obj("Row" + type, pageRoots[p], true).transform);
				b.gameObject.AddComponent<Welmerio_GameOptionsButton>().Type = type;
				if (type == Welmerio_GameOptions.OptionButtonType.TextureResolution)
					options.TextureResOption = b.transform.parent.gameObject;
			}
		}
		// This loop must run after the page loop, since it reads pageRoots. The two
		// camera-sensitivity sliders go to Controls (index 3); every other slider type goes to
		// General (index 0).
		foreach (Welmerio_GameOptions.OptionSliderType type in Enum.GetValues(typeof(Welmerio_GameOptions.OptionSliderType)))
		{
			Transform page = type == Welmerio_GameOptions.OptionSliderType.VerticalCameraSens || type == Welmerio_GameOptions.OptionSliderType.HorizontalCameraSens ? pageRoots[3] : pageRoots[0];
			GameObject row = Obj(type.ToString(), Obj("Row" + type, page, true).transform, true);
			Slider slider = row.AddComponent<Slider>();
			// Brightness is tested first and gets 6. Any other name ending in "Sens" gets 10, so
			// VerticalCameraSens gets 10, and everything else gets 100.
			slider.maxValue = type == Welmerio_GameOptions.OptionSliderType.Brightness ? 6f : type.ToString().EndsWith("Sens") ? 10f : 100f;
			row.AddComponent<Welmerio_GameOptionsSlider>().Type = type;
		}
		// Passing false keeps the two transforms' local values as they were and moves them under
		// ResolutionAux.
		options.ResolutionAuxRoot.SetParent(options.ResolutionAux.transform, false);
		options.ResolutionContent.SetParent(options.ResolutionAux.transform, false);
		return go;
	}

	// Each hint panel keeps its action word at child 0 and its text at child 2; the tip and movement panels their text at child 1.
	static GameObject HelpMessages()
	{
		GameObject go = UiPrefab<Welmerio_HelperMessage>("UI_HelpMessages");
		Welmerio_HelperMessage help = go.GetComponent<Welmerio_HelperMessage>();
		foreach (GameObject panel in new[] { help.TipHelperCanvas.gameObject, help._MSG_UsoMovement, help._MSG_UsoAmuleto, help._MSG_UsoLanterna, help._MSG_UsoSimbolos, help._MSG_UsoInventario, help._MSG_UsoInteract, help._MSG_UsoZoom, help._MSG_UsoRun, help._MSG_UsoHeal })
		{
			// Gives each panel Text0, Text1 and Text2, which covers both layouts: indices 0 and 2
			// for the hint panels, index 1 for the tip and movement panels.
			for (int i = 0; i < 3; i++)
				Obj("Text" + i, panel.transform, true).AddComponent<Text>();
		}
		// The thoughts panel gets a CanvasGroup only; no text children are added to it.
		help._MSG_PlayerThoughts.AddComponent<CanvasGroup>();
		return go;
	}

	// The health bar shows up to seven slots: the four a new game has and three more from the orbs.
	static GameObject PlayerHud()
	{
		GameObject go = UiPrefab<Welmerio_PlayerHud>("UI_PlayerHUD");
		Welmerio_PlayerHud hud = go.GetComponent<Welmerio_PlayerHud>();
		// HealthSlots and HealthBars are parallel arrays, each indexed 0 to 6. Index i in one
		// matches index i in the other.
		hud.HealthSlots = Enumerable.Range(0, 7).Select(i => Obj("HealthSlot" + i, go.transform, true).AddComponent<Image>()).ToArray();
		hud.HealthBars = Enumerable.Range(0, 7).Select(i => Obj("HealthBar" + i, go.transform, true).AddComponent<Image>()).ToArray();
		return go;
	}

	static GameObject YesOrNo()
	{
		GameObject go = Canvas("UI_YesOrNoQuestion");
		Welmerio_YesOrNoPrompt prompt = go.AddComponent<Welmerio_YesOrNoPrompt>();
		// Each button is tied to the named method on the prompt. Back and Skip share
		// GoBackCallback, so both behave the same.
		prompt.YesBtn = Button("YesBtn", go.transform, prompt, "AnswerYes").gameObject;
		prompt.NoBtn = Button("NoBtn", go.transform, prompt, "AnswerNo").gameObject;
		prompt.BackBtn = Button("BackBtn", go.transform, prompt, "GoBackCallback").gameObject;
		prompt.SkipBtn = Button("SkipBtn", go.transform, prompt, "GoBackCallback").gameObject;
		Blanks.Fill(prompt);
		return go;
	}

	static GameObject InGameMenu()
	{
		GameObject go = Canvas("UI_MenuIngame");
		Welmerio_InGameMenu menu = go.AddComponent<Welmerio_InGameMenu>();
		// Only ContinueButton is kept in a field. The Options and Quit buttons exist only as
		// children of the canvas.
		menu.ContinueButton = Button("ContinueButton", go.transform, menu, "HideMenu");
		Button("OptionsButton", go.transform, menu, "Options");
		Button("QuitButton", go.transform, menu, "QuitGame");
		Blanks.Fill(menu);
		return go;
	}

	static GameObject Symbols()
	{
		GameObject go = Canvas("UI_SymbolCanvas");
		Welmerio_Symbols symbols = Add<Welmerio_Symbols>(go);
		// One Image item for each of the eight glyphs, in the same order as AmuletGlyphs. The Type
		// set on each item is what ties it to its glyph.
		symbols.Symbols = new[] { Glyphs.Light, Glyphs.Life, Glyphs.Death, Glyphs.Gate, Glyphs.Blood, Glyphs.Sun, Glyphs.Moon, Glyphs.Rebirth }.Select(g =>
		{
			GameObject item = Obj("Symbol" + g, go.transform, true);
			item.AddComponent<Image>();
			Welmerio_SymbolItem s = item.AddComponent<Welmerio_SymbolItem>();
			s.Type = g;
			return s;
		}).ToArray();
		return go;
	}

	// One slot a carried object in the Objects panel, one a page in the Pages panel.
	public const int Pages = 40;

	static GameObject Inventory()
	{
		GameObject go = Canvas("UI_InventoryCanvas");
		Welmerio_Inventory inventory = Add<Welmerio_Inventory>(go);
		// Enum.GetValues returns the ids sorted by value. Every id above None gets a slot named
		// after it; None and anything below it get none.
		foreach (Welmerio_Object.Id id in Enum.GetValues(typeof(Welmerio_Object.Id)))
		{
			if (id > Welmerio_Object.Id.None)
				Slot(id.ToString(), inventory.ObjectsPanel.transform).Id = id;
		}
		// Page ids run from 1 to Pages inclusive, giving slots "Page1" through "Page40".
		for (int page = 1; page <= Pages; page++)
			Slot("Page" + page, inventory.PagessPanel.transform).PageId = page;
		return go;
	}

	/// <summary>
	/// Each slot is an Image child of the panel with an inventory item added.
	/// </summary>
	static Welmerio_InventoryItem Slot(string name, Transform panel)
	{
		GameObject slot = Obj(name, panel, true);
		slot.AddComponent<Image>();
		return Add<Welmerio_InventoryItem>(slot);
	}

	static GameObject SaveSlots()
	{
		GameObject go = Canvas("UI_SaveSlots");
		Welmerio_SaveSlots slots = Add<Welmerio_SaveSlots>(go);
		// "ABCDE" makes five buttons, SlotA to SlotE, each wired to the slots method of the same
		// name.
		slots.ContinueSlots = "ABCDE".Select(c =>
		{
			Button b = Button("Slot" + c, slots.ContinuePanel.transform, slots, "Slot" + c);
			return Add<Welmerio_MenuContinueOption>(b.gameObject);
		}).ToArray();
		Button("Yes", slots.QuestionPanel.transform, slots, "AnswerYes");
		Button("No", slots.QuestionPanel.transform, slots, "AnswerNo");
		// Cancel sits on ContinuePanel, not on QuestionPanel with Yes and No.
		Button("Cancel", slots.ContinuePanel.transform, slots, "Cancel");
		// Three sprites, in the order House, Forest, Subterrain.
		slots.ScreenSprites = new[] { Blank<Sprite>("House"), Blank<Sprite>("Forest"), Blank<Sprite>("Subterrain") };
		return go;
	}
}
