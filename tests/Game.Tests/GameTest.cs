using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Welmerio.Player;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;

// The game keeps its singletons in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine afresh, with its own data folder, and the scenes registered as the start registers them.
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Host.Setup(null);
		StandIn.IsEditor = true;
	}

	public void Dispose()
	{
		StandIn.Reset();
		if (Directory.Exists(StandIn.PersistentDataPath))
			Directory.Delete(StandIn.PersistentDataPath, true);
	}

	// The player starts the splash; the boot scene then loads the main menu.
	protected static void Boot()
	{
		Host.Start();
		StandIn.Wait(12f);
	}

	// A new game's profile (as the test sets it up) played in a game scene, reached from the main menu through the
	// scene loader as the game reaches it.
	protected static Welmerio_PlayerControl Play(Welmerio_SystemStates.Scenes scene, Action<Welmerio_ProfileManager> setup = null, float wait = 4f)
	{
		Boot();
		Click("Brightness");
		Welmerio_ProfileManager.Instance.ClearProfile();
		if (setup != null)
			setup(Welmerio_ProfileManager.Instance);
		Welmerio_SceneLoader.Instance.LoadScene(scene);
		StandIn.Wait(wait);
		return Welmerio_PlayerControl.Instance;
	}

	protected static void NoErrors()
	{
		Assert.Equal(new string[0], StandIn.Errors.ToArray());
	}

	protected static string Scene
	{
		get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
	}

	protected static bool Posted(string eventName)
	{
		return AkSoundEngine.Posted.Any(p => p.EventName == eventName);
	}

	protected static GameObject Find(string name)
	{
		return GameObject.Find(name) ?? Resources.FindObjectsOfTypeAll<Transform>().Select(t => t.gameObject).First(g => g.name == name);
	}

	protected static void Click(string name)
	{
		Assert.True(UnityEngine.EventSystems.EventSystem.current.Click(Find(name)), "click " + name);
	}

	// An action pressed for one frame, then the given wait.
	protected static void Press(string action, float wait = 0.5f)
	{
		Rewired.ReInput.Press(action);
		StandIn.Wait(wait);
	}

	// Whether some UI text in the scene shows this text.
	protected static bool Shown(string text)
	{
		return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == text);
	}

	// Whether Steam holds the achievement as unlocked (it must know the achievement).
	protected static bool Achieved(string name)
	{
		bool achieved;
		Assert.True(Steamworks.SteamUserStats.GetAchievement(name, out achieved), name + " is not on Steam");
		return achieved;
	}

	// The flashlight taken out as its animation does it: the button, then the clip's events.
	protected static void LightOn()
	{
		Rewired.ReInput.Press("FlashLight");
		StandIn.Step(2);
		Welmerio_PlayerControl.Instance.SendMessage("_eventGetFlashLight", 1);
		Welmerio_PlayerControl.Instance.SendMessage("_eventGetFlashLight", 2);
		StandIn.Step();
	}
}
