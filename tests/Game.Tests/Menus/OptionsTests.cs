using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Welmerio.Menu;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;

// The options screen: each kind of row stepping its setting, the pages, the resolution list, the sliders, the
// language rows, and closing it (applied, saved, the caller called back).
public class OptionsTests : MenuTest
{
	// Each on/off row flips its setting and shows the new value. The chromatic aberration row keeps the bloom setting
	// and the bloom row the fog setting, as the code has them (the settings hold no chromatic aberration).
	[Theory]
	[InlineData("Fullscreen", 1, "FullScreen", "Off")]
	[InlineData("VSync", 1, "VSync", "Off")]
	[InlineData("Shadows", 2, "Shadows", "Off")]
	[InlineData("AmbientOcclusion", 2, "AmbientOcclusion", "Off")]
	[InlineData("Motionblur", 2, "MotionBlur", "Off")]
	[InlineData("Depthoffield", 2, "DepthOfField", "Off")]
	[InlineData("NoiseAndGrain", 2, "NoiseAndGrain", "Off")]
	[InlineData("Reflections", 2, "Reflections", "Off")]
	[InlineData("HDR", 2, "HDR", "Off")]
	[InlineData("VolumetricLight", 2, "VolumetricLight", "Off")]
	[InlineData("ChromaticAberration", 2, "Bloom", "Off")]
	[InlineData("Bloom", 2, "Fog", "Off")]
	[InlineData("InvertCameraX", 3, "InvertCameraX", "Yes")]
	[InlineData("InvertCameraY", 3, "InvertCameraY", "Yes")]
	public void AnOnOffRowFlipsItsSetting(string row, int page, string setting, string shown)
	{
		OpenOptions(page);
		bool before = (bool)Setting(setting);
		Click(row);
		Assert.Equal(!before, (bool)Setting(setting));
		Assert.Equal(shown, Label(row));
		Click(row);
		Assert.Equal(before, (bool)Setting(setting));
		NoErrors();
	}

	// The rows of several steps go round and come back to the first.
	[Theory]
	[InlineData("SubtitleSize", 0, "SubtitleSize", new[] { 2, 0, 1 }, "Normal")]
	[InlineData("TextureResolution", 1, "TextureQuality", new[] { 1, 2, 0 }, "Graphic quallity high")]
	[InlineData("Antialiasing", 1, "Antialiasing", new[] { 1, 2, 3, 4, 0 }, "Antialiasing off")]
	[InlineData("ShadowResolution", 2, "ShadowsResolution", new[] { 1, 2, 3, 0 }, "Graphic quallity ultra")]
	public void AStepRowGoesRoundItsValues(string row, int page, string setting, int[] steps, string shownLast)
	{
		OpenOptions(page);
		foreach (int step in steps)
		{
			Click(row);
			Assert.Equal(step, (int)Setting(setting));
		}
		Assert.Equal(shownLast, Label(row));
		NoErrors();
	}

	// The settings are kept as they stand; a row shows its value once its page opens.
	[Fact]
	public void TheRowsShowTheSettingsOnOpening()
	{
		Boot();
		Click("Brightness");
		Cfg.Antialiasing = 3;
		Cfg.VSync = false;
		Click("Settings");
		StandIn.Wait(1f);
		// An English system has the subtitles off at first.
		Assert.Equal("No", Label("ShowSubtitle"));
		Assert.Equal("Language en", Label("SubtitleLanguage"));
		Press("UI-NEXT");
		Assert.Equal("Antialiasing8x", Label("Antialiasing"));
		Assert.Equal("Off", Label("VSync"));
		Assert.Equal(100f, Find("MusicVolume").GetComponent<Slider>().value, 3);
		NoErrors();
	}

	// UI-NEXT and UI-PREV go round the four pages, one shown at a time, and select the page's first row.
	[Fact]
	public void PagesTurnRoundWithNextAndPrevious()
	{
		OpenOptions();
		ScrollRect[] pages = { Options.SCGeneral, Options.SCVideo, Options.SCGraphics, Options.SCControls };
		Assert.True(Options.SCGeneral.gameObject.activeSelf);
		Assert.Equal("VoiceLanguage", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		foreach (int page in new[] { 1, 2, 3, 0 })
		{
			Press("UI-NEXT");
			Assert.Equal(new[] { page }, Enumerable.Range(0, 4).Where(p => pages[p].gameObject.activeSelf));
		}
		Press("UI-PREV");
		Assert.True(Options.SCControls.gameObject.activeSelf);
		Assert.True(Options.Controls.GetChild(0).gameObject.activeSelf);
		Assert.False(Options.General.GetChild(0).gameObject.activeSelf);
		Assert.Equal("InvertCameraX", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		// The texture quality row is offered in the main menu.
		Press("UI-PREV");
		Press("UI-PREV");
		Assert.True(Options.TextureResOption.activeSelf);
		NoErrors();
	}

	// The resolution row opens the list built from the screen's modes (the first run takes the desktop's); a mode
	// picked is kept and shown, and applied with the full-screen setting on closing.
	[Fact]
	public void AResolutionPickedFromTheListIsAppliedOnClosing()
	{
		OpenOptions(1);
		Transform list = Options.ResolutionAuxRoot;
		Assert.Equal(new[] { "1280x720 60hz", "1600x900 60hz", "1920x1080 60hz" }, list.Cast<Transform>().Select(b => b.GetChild(0).GetComponent<Text>().text));
		Assert.Equal("1920x1080 60hz", Options.ResolutionText.text);
		Assert.False(Options.ResolutionAux.activeSelf);
		Click("ScreenResolution");
		Assert.True(Options.ResolutionAux.activeSelf);
		Assert.True(UnityEngine.EventSystems.EventSystem.current.Click(list.GetChild(1).gameObject));
		Assert.False(Options.ResolutionAux.activeSelf);
		Assert.Equal(1600, Cfg.ResolutionWidth);
		Assert.Equal(900, Cfg.ResolutionHeight);
		Assert.Equal("1600x900 60hz", Options.ResolutionText.text);
		Click("Fullscreen");
		Press("UI-CANCEL", 3f);
		Assert.Equal(1600, Screen.width);
		Assert.False(Screen.fullScreen);
		NoErrors();
	}

	// A slider writes its setting as it moves; the volumes reach the sound engine at once.
	[Theory]
	[InlineData("MusicVolume", "MusicVolume", "mx_volume")]
	[InlineData("SFXVolume", "SFXVolume", "sx_volume")]
	[InlineData("DialogueVolume", "DialogueVolume", "dx_volume")]
	[InlineData("Brightness", "Brightness", null)]
	[InlineData("HorizontalCameraSens", "CameraXSensitivity", null)]
	[InlineData("VerticalCameraSens", "CameraYSensitivity", null)]
	public void ASliderWritesItsSetting(string slider, string setting, string rtpc)
	{
		OpenOptions(slider.EndsWith("Sens") ? 3 : 0);
		Find(slider).GetComponent<Slider>().value = 4f;
		Assert.Equal(4f, (float)Setting(setting));
		if (rtpc != null)
			Assert.Equal(4f, AkSoundEngine.GetRTPC(rtpc));
		NoErrors();
	}

	// The subtitle language goes EN, BR, SE, ES and back; each step loads that language and relabels every text named
	// after an options label. The voice stays English.
	[Fact]
	public void TheSubtitleLanguageGoesRoundAndRelabelsTheTexts()
	{
		Boot();
		Click("Brightness");
		Text label = StandIn.Build(() => Host.Obj("Continue", Find("MainMenuPanel").transform, true).AddComponent<Text>());
		Click("Settings");
		StandIn.Wait(1f);
		foreach (string language in new[] { "BR", "SE", "ES", "EN" })
		{
			Click("SubtitleLanguage");
			Assert.Equal(language, Cfg.SubtitleLanguage.ToString());
			Assert.Equal(language, Welmerio_SystemManager.Instance.LanguageDefinition.Language);
			Assert.Equal(language == "EN" ? "Continue" : "Continue (" + language + ")", label.text);
			Assert.Equal(language == "EN" ? "Language en" : "Language " + language.ToLower() + " (" + language + ")", Label("SubtitleLanguage"));
			StandIn.Wait(0.5f);
		}
		Click("VoiceLanguage");
		Assert.Equal(Welmerio_SystemManager.Language.EN, Cfg.VoiceLanguage);
		NoErrors();
	}

	// Opened from the pause menu: the language rows are locked and the texture quality row is not offered.
	[Fact]
	public void InGameTheLanguagesAreLockedAndTextureQualityHidden()
	{
		Play();
		Press("Pause", 1f);
		Click("OptionsButton");
		StandIn.Wait(1f);
		Click("SubtitleLanguage");
		Assert.Equal(Welmerio_SystemManager.Language.EN, Cfg.SubtitleLanguage);
		Assert.Equal(Welmerio_SystemManager.Language.EN, Welmerio_SystemManager.Instance.CurrentTextLanguage);
		Press("UI-NEXT");
		Press("UI-NEXT");
		Assert.False(Options.TextureResOption.activeSelf);
		NoErrors();
	}

	// Closing after a change applies the settings to the scene's post-processing and saves them, then calls the caller
	// back; the options take no input while they fade.
	[Fact]
	public void ClosingAfterAChangeAppliesSavesAndCallsBack()
	{
		OpenOptions(2);
		PostProcessingProfile profile = Welmerio_SceneStarter.Instance.SceneCamera.GetComponent<PostProcessingBehaviour>().profile;
		Click("AmbientOcclusion");
		Click("ShadowResolution");
		Click("ShadowResolution");
		Rewired.ReInput.Press("UI-CANCEL");
		StandIn.Step(2);
		// A second cancel while fading out is not read.
		Rewired.ReInput.Press("UI-CANCEL");
		StandIn.Step(2);
		Assert.False(Find("MainMenuPanel").activeSelf);
		StandIn.Wait(3f);
		Assert.True(Find("MainMenuPanel").activeSelf);
		Assert.Equal(1, AkSoundEngine.Posted.Count(p => p.EventName == "play_sx_ui_back"));
		Assert.False(profile.ambientOcclusion.enabled);
		Assert.Equal(ShadowResolution.Medium, QualitySettings.shadowResolution);
		Assert.False(Options.GetComponent<Canvas>().enabled);

		Host.Setup(StandIn.PersistentDataPath);
		Boot();
		Assert.Equal(2, Cfg.ShadowsResolution);
		Assert.False(Cfg.AmbientOcclusion);
		NoErrors();
	}
}
