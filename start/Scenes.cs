// The host's part: the scenes the game loads by name, each with what its code expects of it (the scenes themselves
// are not written here): a scene starter with its camera, the menu in A_Menu, the credits in O_Credits, in the game
// scenes the player and the spawn points, and the shots that open the final battle and make the final cutscene.
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Welmerio.Menu;
using Welmerio.Scene;
using Welmerio.SceneShots;
using Welmerio.System;

public static partial class Host
{
	static void BuildScene(Welmerio_SystemStates.Scenes scene)
	{
		Welmerio_SceneStarter starter = Add<Welmerio_SceneStarter>(Obj("SceneStarter"));
		starter.SceneCamera.tag = "MainCamera";
		starter.SceneCamera.gameObject.AddComponent<PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
		switch (scene)
		{
			case Welmerio_SystemStates.Scenes.A_Menu:
				MainMenu();
				break;
			case Welmerio_SystemStates.Scenes.O_Credits:
				Add<Welmerio_Credits>(Canvas("Credits"));
				break;
			case Welmerio_SystemStates.Scenes.D_House:
			case Welmerio_SystemStates.Scenes.D_House_Xmas:
			case Welmerio_SystemStates.Scenes.E_Backyard:
			case Welmerio_SystemStates.Scenes.F_Forest:
			case Welmerio_SystemStates.Scenes.G_Subterrain:
			case Welmerio_SystemStates.Scenes.H_FinalBattle:
				Floor();
				SpawnPoints(starter);
				starter.Alexander = Player(Vector3.zero).gameObject;
				if (scene == Welmerio_SystemStates.Scenes.H_FinalBattle)
					Shot<Welmerio_SceneShotTellurianStart>(Welmerio_SceneShot.Shots.TellurianStart, 8f, s => Add<CinemachineBasicMultiChannelPerlin>(Obj("Noise", s.ShakeCam.transform)));
				break;
			case Welmerio_SystemStates.Scenes.I_FinalCutscene:
				Shot<Welmerio_SceneShotFinal>(Welmerio_SceneShot.Shots.Final, 20f, s => s.Car = Add<C_RHG_SUV>(Obj("SUV")));
				break;
		}
	}

	// The shot that opens the final battle (the Tellurian's arrival, which hands over to play) or makes the ending
	// (which ends in the credits), with its timeline's length.
	static void Shot<T>(Welmerio_SceneShot.Shots id, float seconds, System.Action<T> set) where T : Welmerio_SceneShot
	{
		T shot = Add<T>(Obj(typeof(T).Name));
		shot.Id = id;
		shot.ShotDirector.duration = seconds;
		set(shot);
	}

	// The spawn points stand apart, each at its own marker, so where the player is put tells which one was chosen.
	static void SpawnPoints(Welmerio_SceneStarter starter)
	{
		int i = 0;
		foreach (FieldInfo f in typeof(Welmerio_SceneStarter).GetFields().Where(f => f.Name.StartsWith("PSP_")))
			((Transform)f.GetValue(starter)).position = new Vector3(10f * ++i, 0f, 0f);
	}

	static void MainMenu()
	{
		GameObject go = Canvas("MainMenu");
		Welmerio_MainMenuNew menu = go.AddComponent<Welmerio_MainMenuNew>();
		menu.MainMenuPanel = Obj("MainMenuPanel", go.transform, true);
		menu.BrightnessPanel = Obj("BrightnessPanel", go.transform, true);
		menu.NewGameButton = Button("NewGame", menu.MainMenuPanel.transform, menu, "StartNewGame");
		menu.ContinueButton = Button("Continue", menu.MainMenuPanel.transform, menu, "OpenContinue");
		menu.SettingsButton = Button("Settings", menu.MainMenuPanel.transform, menu, "OpenSettings");
		menu.CreditsButton = Button("Credits", menu.MainMenuPanel.transform, menu, "OpenCredits");
		menu.QuitButton = Button("Quit", menu.MainMenuPanel.transform, menu, "ExitGame");
		menu.BrightnessButton = Button("Brightness", menu.BrightnessPanel.transform, menu, "SaveBrightness");
		menu.BrightnessSlider = Obj("BrightnessSlider", menu.BrightnessPanel.transform, true).AddComponent<Slider>();
		menu.BrightnessSlider.maxValue = 6f;
		menu.BrightnessSlider.onValueChanged.AddPersistentListener(menu, "ChangeBrightness");
		Blanks.Fill(menu);
	}
}
