using System;
using System.Linq;
using UnityEngine;
using Welmerio.Player;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// The scene tests' own helpers: a new game's profile from the main menu, scenes loaded as the game loads them, and
// scene parts built as a scene holds them.
public abstract class SceneTest : GameTest
{
	protected static Welmerio_ProfileManager Profile
	{
		get { return Welmerio_ProfileManager.Instance; }
	}

	protected static Welmerio_SystemStates States
	{
		get { return Welmerio_SystemStates.Instance; }
	}

	protected static Welmerio_PlayerControl Player
	{
		get { return Welmerio_PlayerControl.Instance; }
	}

	protected static Collider PlayerCollider
	{
		get { return Player.GetComponent<Collider>(); }
	}

	// Boot to the main menu and start a new game's profile, as New Game does before it loads the strand.
	protected static void BootToNewProfile()
	{
		Boot();
		Click("Brightness");
		Profile.ClearProfile();
	}

	// Loads a scene through the scene loader, coming from the given scene, and waits until the loading screen is gone.
	protected static void Load(Scenes scene, Scenes from = Scenes.A_Menu)
	{
		States.CurrentScene = from;
		Welmerio_SceneLoader.Instance.LoadScene(scene);
		StandIn.Wait(5f);
	}

	// A new game loaded at a game scene, in play.
	protected static void Play(Scenes scene, Scenes from = Scenes.A_Menu)
	{
		BootToNewProfile();
		Profile.CurrentProfile.TotalSaves = 1;
		Load(scene, from);
		// The final battle plays once the Tellurian's arrival is over.
		for (int i = 0; i < 300 && States.CurrentState != Welmerio_SystemStates.GameState.Playing; i++)
			StandIn.Step();
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, States.CurrentState);
	}

	// A script on its own object, built as a scene holds it: its serialized references filled, then set, then awoken.
	protected static T Build<T>(string name, Action<T> set = null) where T : Component
	{
		return StandIn.Build(() =>
		{
			T c = Host.Add<T>(Host.Obj(name));
			if (set != null)
				set(c);
			return c;
		});
	}

	// Whether the event was posted after the given count of posted events.
	protected static bool PostedSince(int mark, string eventName)
	{
		return AkSoundEngine.Posted.Skip(mark).Any(p => p.EventName == eventName);
	}

	protected static void Enter(Component trigger, Collider other = null)
	{
		trigger.gameObject.SendMessage("OnTriggerEnter", other ?? PlayerCollider);
	}
}
