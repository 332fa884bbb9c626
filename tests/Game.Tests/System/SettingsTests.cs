/*
 * Checks the settings at the engine level: a test boots to the menu, sets values on the current
 * profile config, calls ApplyProfileSettings, waits, and reads the outcome from Unity's Screen and
 * QualitySettings, the scene camera and its post-processing profile, a built lamp and the sound
 * engine's RTPC values. Since Screen and QualitySettings outlive a test, the fields capture them
 * when xUnit creates the class for a test and Dispose restores them. A second Boot on the same
 * persistent data path checks what was saved; the last test plants unreadable files first.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.PostProcessing;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;

// The settings: read at boot, applied to the engine, the camera's post-processing and the sound, and saved.
public class SettingsTests : SystemTest, IDisposable
{
	// The screen and the quality settings are the machine's, kept from one run to the next: each test puts back what it
	// found.
	readonly Resolution m_Screen = Screen.currentResolution;
	readonly bool m_FullScreen = Screen.fullScreen;
	readonly int m_Quality = QualitySettings.GetQualityLevel();
	readonly int m_VSync = QualitySettings.vSyncCount;
	readonly ShadowQuality m_Shadows = QualitySettings.shadows;
	readonly ShadowResolution m_ShadowResolution = QualitySettings.shadowResolution;
	readonly float m_ShadowDistance = QualitySettings.shadowDistance;
	readonly bool m_Reflections = QualitySettings.realtimeReflectionProbes;

	void IDisposable.Dispose()
	{
		Screen.SetResolution(m_Screen.width, m_Screen.height, m_FullScreen, m_Screen.refreshRate);
		// The quality level goes back first: setting a level applies that level's own settings,
		// which would overwrite the vSync, shadow and reflection values restored below it.
		QualitySettings.SetQualityLevel(m_Quality);
		QualitySettings.vSyncCount = m_VSync;
		QualitySettings.shadows = m_Shadows;
		QualitySettings.shadowResolution = m_ShadowResolution;
		QualitySettings.shadowDistance = m_ShadowDistance;
		QualitySettings.realtimeReflectionProbes = m_Reflections;
		Dispose();
	}

	static Welmerio_ProfileCfg Cfg
	{
		get { return Profiles.CurrentProfileCfg; }
	}

	/// <summary>
	/// A lamp with soft shadows, so a test can see lights switched to hard shadows at the lower
	/// shadow resolutions.
	/// </summary>
	static Light SceneLight()
	{
		return StandIn.Build(() =>
		{
			Light light = Host.Obj("Lamp").AddComponent<Light>();
			light.shadows = LightShadows.Soft;
			return light;
		});
	}

	[Fact]
	public void SettingsAreAppliedThenSavedAndReadBack()
	{
		Menu();
		Light lamp = SceneLight();
		// TextureQuality 2 becomes quality level 2, Brightness 1.5 the colour grading's post
		// exposure, Antialiasing 3 the FXAA Quality preset, and ShadowsResolution 2 Medium shadows
		// at a distance of 50 with the lamp hard.
		Cfg.TextureQuality = 2;
		Cfg.ResolutionWidth = 1600;
		Cfg.ResolutionHeight = 900;
		Cfg.FullScreen = false;
		Cfg.VSync = false;
		Cfg.HDR = false;
		Cfg.Brightness = 1.5f;
		Cfg.Antialiasing = 3;
		Cfg.Reflections = false;
		Cfg.AmbientOcclusion = false;
		Cfg.MotionBlur = false;
		Cfg.DepthOfField = true;
		Cfg.NoiseAndGrain = false;
		Cfg.Bloom = false;
		Cfg.ShadowsResolution = 2;
		// The three volumes land on the sx, mx and dx RTPCs as 30, 40 and 50.
		Cfg.SFXVolume = 30f;
		Cfg.MusicVolume = 40f;
		Cfg.DialogueVolume = 50f;
		Cfg.SubtitleLanguage = Welmerio_SystemManager.Language.SE;
		Welmerio_SystemManager.Instance.ApplyProfileSettings();
		StandIn.Wait(1.5f);

		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(1600, Screen.width);
		Assert.Equal(900, Screen.height);
		Assert.False(Screen.fullScreen);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.False(QualitySettings.realtimeReflectionProbes);
		Assert.False(Welmerio_SceneStarter.Instance.SceneCamera.allowHDR);
		// The manager's post-processing profile is the same object the scene camera's
		// PostProcessingBehaviour holds.
		PostProcessingProfile post = Welmerio_SystemManager.Instance.PostProccess;
		Assert.Same(Welmerio_SceneStarter.Instance.SceneCamera.GetComponent<PostProcessingBehaviour>().profile, post);
		Assert.Equal(1.5f, post.colorGrading.settings.basic.postExposure);
		Assert.True(post.antialiasing.enabled);
		Assert.Equal(AntialiasingModel.FxaaPreset.Quality, post.antialiasing.settings.fxaaSettings.preset);
		// Reflections off shows twice, in realtimeReflectionProbes and in the disabled
		// screen-space reflection last in this list; depth of field is the only effect left on.
		Assert.Equal(new[] { false, false, true, false, false, false }, new[] { post.ambientOcclusion.enabled, post.motionBlur.enabled, post.depthOfField.enabled, post.grain.enabled, post.bloom.enabled, post.screenSpaceReflection.enabled });
		Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
		Assert.Equal(ShadowResolution.Medium, QualitySettings.shadowResolution);
		Assert.Equal(50f, QualitySettings.shadowDistance);
		Assert.Equal(LightShadows.Hard, lamp.shadows);
		Assert.Equal(new float?[] { 30f, 40f, 50f }, new[] { AkSoundEngine.GetRTPC("sx_volume"), AkSoundEngine.GetRTPC("mx_volume"), AkSoundEngine.GetRTPC("dx_volume") });
		Assert.Equal("SE", Welmerio_SystemManager.Instance.LanguageDefinition.Language);
		// Subtitles switch to SE while the voice language stays EN.
		Assert.Equal(Welmerio_SystemManager.Language.EN, Welmerio_SystemManager.Instance.CurrentVoiceLanguage);
		NoErrors();

		// The next run, started full screen at the desktop's mode, reads them back and applies them as the menu starts.
		Screen.SetResolution(1920, 1080, true);
		// This run starts at 1920 by 1080 full screen, so reading 1600 wide and windowed shows the
		// saved values applied at boot.
		Host.Setup(StandIn.PersistentDataPath);
		Boot();
		Assert.Equal(1600, Cfg.ResolutionWidth);
		Assert.Equal(Welmerio_SystemManager.Language.SE, Cfg.SubtitleLanguage);
		Assert.Equal("SE", Welmerio_SystemManager.Instance.LanguageDefinition.Language);
		Assert.Equal(40f, AkSoundEngine.GetRTPC("mx_volume"));
		Assert.Equal(1600, Screen.width);
		Assert.False(Screen.fullScreen);
		NoErrors();
	}

	// Shadows on or off and their resolution; the lights' shadows soft up to the high resolution; antialiasing off or an
	// FXAA preset.
	[Theory]
	[InlineData(true, 0, 0, ShadowQuality.All, ShadowResolution.VeryHigh, 150f, LightShadows.Soft, null)]
	[InlineData(true, 1, 1, ShadowQuality.All, ShadowResolution.High, 100f, LightShadows.Soft, AntialiasingModel.FxaaPreset.ExtremePerformance)]
	[InlineData(true, 3, 2, ShadowQuality.All, ShadowResolution.Low, 20f, LightShadows.Hard, AntialiasingModel.FxaaPreset.Performance)]
	[InlineData(false, 3, 4, ShadowQuality.Disable, ShadowResolution.Low, 0f, LightShadows.Hard, AntialiasingModel.FxaaPreset.ExtremeQuality)]
	public void GraphicsLevels(bool shadows, int resolution, int antialiasing, ShadowQuality quality, ShadowResolution shadowResolution, float distance, LightShadows lights, AntialiasingModel.FxaaPreset? preset)
	{
		Menu();
		Light lamp = SceneLight();
		// Across the rows and the first test, ShadowsResolution 0, 1, 2 and 3 give VeryHigh at
		// 150, High at 100, Medium at 50 and Low at 20, the lamp soft for 0 and 1 and hard after;
		// shadows off give Disable and a distance of 0.
		Cfg.Shadows = shadows;
		Cfg.ShadowsResolution = resolution;
		// Antialiasing 0 disables the model; 1 to 4 give ExtremePerformance, Performance, Quality
		// and ExtremeQuality.
		Cfg.Antialiasing = antialiasing;
		Welmerio_SystemManager.Instance.ApplyProfileSettings();
		StandIn.Wait(1.5f);
		Assert.Equal(quality, QualitySettings.shadows);
		Assert.Equal(shadowResolution, QualitySettings.shadowResolution);
		Assert.Equal(distance, QualitySettings.shadowDistance);
		Assert.Equal(lights, lamp.shadows);
		AntialiasingModel aa = Welmerio_SystemManager.Instance.PostProccess.antialiasing;
		Assert.Equal(preset != null, aa.enabled);
		if (preset != null)
			Assert.Equal(preset, aa.settings.fxaaSettings.preset);
		NoErrors();
	}

	// An unreadable settings or profile file is deleted and made again with the defaults: the first run's brightness
	// question, five empty slots.
	[Fact]
	public void UnreadableFilesAreMadeAgain()
	{
		string data = StandIn.PersistentDataPath;
		// The data folder may not exist before the first boot; CreateDirectory does nothing if it
		// does.
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "welmerio_legacy.settings"), "not a settings file");
		File.WriteAllText(Path.Combine(data, "welmerio_legacy.profile"), "not a profile file");
		Boot();
		Assert.Equal("A_Menu", Scene);
		Assert.False(Cfg.Changed);
		Assert.True(Find("BrightnessPanel").activeSelf);
		Assert.Equal(5, Profiles.ProfileSaveData.Data.Length);
		Assert.All(Profiles.ProfileSaveData.Data, slot => Assert.Equal(0, slot.TotalSaves));
		// With every slot at zero saves, Continue cannot be pressed.
		Assert.False(Find("Continue").GetComponent<UnityEngine.UI.Button>().interactable);

		// A second boot on the same folder reads the remade files: still five slots, settings
		// still unchanged.
		Host.Setup(data);
		Boot();
		Assert.Equal(5, Profiles.ProfileSaveData.Data.Length);
		Assert.False(Cfg.Changed);
		NoErrors();
	}
}
