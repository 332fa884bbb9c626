// The host's part: the objects the game's scenes and prefabs hold (scenes are not written here, only what the code
// finds or expects in them), registered as scene builders the engine stand-in loads by name.
using System;
using System.IO;
using System.Linq;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Welmerio.IGUI;
using Welmerio.Menu;
using Welmerio.Player;
using Welmerio.Scene;
using Welmerio.System;
using Welmerio.VoiceOver;

public static partial class Host
{
	public const string Splash = "Splash";

	// Points the game's data folder (a fresh one when null is given) and registers every scene.
	public static void Setup(string persistentDataPath)
	{
		// Without a given path, each call gets its own folder under the temp path, named
		// "welmerio-" plus a GUID in "N" form (32 hex digits, no dashes), so runs share no saved
		// data.
		StandIn.PersistentDataPath = persistentDataPath ?? Path.Combine(Path.GetTempPath(), "welmerio-" + Guid.NewGuid().ToString("N"));
		StandIn.Reset();
		// Each Achievement name is defined as a Steam achievement with that name as both id and
		// display name and an empty description; each Progression name becomes a stat the same
		// way.
		foreach (string a in Enum.GetNames(typeof(Welmerio_Achievements.Achievement)))
			SteamUserStats.DefineAchievement(a, a, "");
		foreach (string s in Enum.GetNames(typeof(Welmerio_Achievements.Progression)))
			SteamUserStats.DefineStat(s);
		StandIn.RegisterScene(Splash, BuildSplash);
		StandIn.RegisterScene("00_START", BuildStart);
		// Every Scenes value except None is registered under its ToString name. The foreach
		// variable is a fresh copy on each pass, so each lambda builds its own scene and not the
		// last one.
		foreach (Welmerio_SystemStates.Scenes scene in Enum.GetValues(typeof(Welmerio_SystemStates.Scenes)))
		{
			if (scene != Welmerio_SystemStates.Scenes.None)
				StandIn.RegisterScene(scene.ToString(), () => BuildScene(scene));
		}
	}

	// The player's first scene, as the build settings start it.
	public static void Start()
	{
		StandIn.LoadScene(Splash);
	}

	public static string State()
	{
		Welmerio_SystemStates states = Welmerio_SystemStates.Instance;
		GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
		// Reads like "state X scene Y location Z selected - sounds a,b errors 0"; "-" stands for a
		// missing system or selection.
		return "state " + (states == null ? "-" : states.CurrentState.ToString())
			+ " scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
			+ " location " + (states == null ? "-" : states.CurrentLocation.ToString())
			+ " selected " + (selected == null ? "-" : selected.name)
			+ " sounds " + string.Join(",", AkSoundEngine.Posted.Skip(Math.Max(0, AkSoundEngine.Posted.Count - 5)).Select(p => p.EventName))
			+ " errors " + StandIn.Errors.Count();
	}

	// ---------- building blocks ----------

	public static GameObject Obj(string name, Transform parent = null, bool ui = false)
	{
		// UI objects get a RectTransform. Parenting with worldPositionStays false keeps the new
		// object's local position, rotation and scale as they are.
		GameObject go = new GameObject(name, ui ? typeof(RectTransform) : typeof(Transform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		// Going through Blanks fills the serialized fields with blanks, as a loaded scene would
		// have them filled.
		return Blanks.Add<T>(go);
	}

	// A canvas as the game's UI prefabs and scenes are made: a Canvas with its scaler, raycaster and group.
	public static GameObject Canvas(string name, Transform parent = null)
	{
		GameObject go = Obj(name, parent, true);
		go.AddComponent<Canvas>();
		go.AddComponent<CanvasScaler>();
		go.AddComponent<GraphicRaycaster>();
		go.AddComponent<CanvasGroup>();
		return go;
	}

	public static Button Button(string name, Transform parent, MonoBehaviour target = null, string method = null)
	{
		GameObject go = Obj(name, parent, true);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		Obj("Text", go.transform, true).AddComponent<Text>();
		if (target != null)
			b.onClick.AddPersistentListener(target, method);
		return b;
	}

	public static GameObject Prefab(Func<GameObject> build)
	{
		return StandIn.Prefab(build);
	}

	// ---------- Splash and 00_START ----------

	static void BuildSplash()
	{
		Add<Welmerio_CompanyLogo>(Canvas("CompanyLogo"));
	}

	static void BuildStart()
	{
		GameObject ui = Canvas("_UI");
		Welmerio_Loading loading = Add<Welmerio_Loading>(Obj("Loading", ui.transform, true));
		loading.LoadingImages = new[] { Blank<Sprite>("LoadingImage") };
		GameObject status = Obj("UI_SaveStatus", ui.transform, true);
		Add<Welmerio_UIStatus>(status);
		// The save status starts inactive and is handed to SystemManager below as its
		// UI_SaveStatus.
		status.SetActive(false);

		Obj("Rewired Input Manager").AddComponent<InputManager>();
		Welmerio_SystemManager system = Add<Welmerio_SystemManager>(Obj("SystemManager"));
		system.UI_SaveStatus = status;
		// Each Prefab call takes a builder function rather than a finished object, so what the
		// object holds is set inside the lambda.
		system.WWiseAudioPrefab = Prefab(() => Obj("_WwiseAudio"));
		system.EventSystemPrefab = Prefab(() => { GameObject go = Obj("_RewiredEventSystem"); go.AddComponent<EventSystem>(); return go; });
		system.GameOptionsMenuPrefab = Prefab(Options);
		system.UI_PlayerHUD = Prefab(PlayerHud);
		system.UI_HelpMessagesPrefab = Prefab(HelpMessages);
		system.UI_YesOrNoQuestionPrefab = Prefab(YesOrNo);
		// The collect-items canvas carries both Welmerio_Message and Welmerio_UI3DItem on the same
		// object.
		system.UI_CollectItemsCanvasPrefab = Prefab(() => { GameObject go = UiPrefab<Welmerio_Message>("UI_CollectItemsCanvas"); Add<Welmerio_UI3DItem>(go); return go; });
		system.UI_MenuIngamePrefab = Prefab(InGameMenu);
		system.UI_SymbolCanvasPrefab = Prefab(Symbols);
		system.UI_InventoryCanvasPrefab = Prefab(Inventory);
		system.UI_GameOverPrefab = Prefab(() => UiPrefab<Welmerio_GameOverMenu>("UI_GameOver"));
		system.UI_Console = Prefab(() => UiPrefab<Welmerio_Console>("UI_Console"));
		system.UI_SaveSlots = Prefab(SaveSlots);

		Add<Welmerio_SystemStates>(Obj("SystemStates"));
		Add<Welmerio_SceneLoader>(Obj("SceneLoader"));
		Add<Welmerio_WiseBankLoader>(Obj("WiseBankLoader"));
		Add<Welmerio_VoiceOverManager>(Obj("VoiceOverManager"));
		Welmerio_ProgressionTip tips = Add<Welmerio_ProgressionTip>(Obj("ProgressionTip"));
		// Sixteen tips are named "ProgressionI" to "ProgressionXVI"; for example, i = 14 gives "X"
		// + "IV".
		tips.Progression = Enumerable.Range(1, 16).Select(i => new Welmerio_ProgressionTip.ProgressionData { Tip = "Progression" + Roman(i) }).ToArray();
		GameObject steam = Obj("Achievements");
		steam.AddComponent<SteamManager>();
		// SteamManager goes on the Achievements object before Welmerio_Achievements is added
		// there.
		Add<Welmerio_Achievements>(steam);
	}

	static string Roman(int n)
	{
		string[] ones = { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX" };
		// Correct only for 1 to 19: 16 gives "X" + "VI", 10 gives "X" + "", but 20 would also give
		// "X".
		return (n >= 10 ? "X" : "") + ones[n % 10];
	}

	public static T Blank<T>(string name) where T : UnityEngine.Object
	{
		// Unlike Add, no Blanks filling happens here. The true argument lets a non-public
		// constructor be used, and the name makes the object recognisable.
		T o = (T)Activator.CreateInstance(typeof(T), true);
		o.name = name;
		return o;
	}

	public static GameObject UiPrefab<T>(string name) where T : Component
	{
		// UiPrefab builds a full canvas (scaler, raycaster, group) and adds T to that same object
		// through Blanks.
		GameObject go = Canvas(name);
		Add<T>(go);
		return go;
	}
}
