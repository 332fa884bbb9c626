using System;
using System.IO;
using System.Linq;
using UnityEngine;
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
}
