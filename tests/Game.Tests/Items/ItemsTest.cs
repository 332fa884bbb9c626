using System;
using System.Linq;
using Rewired;
using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Player;
using Welmerio.Scene;
using Welmerio.System;
using Xunit;

// A new game played in a game scene, with the player spawned by the scene; a test then builds its scene part in
// front of the player and drives it with actions, trigger messages and animation events.
public abstract class ItemsTest : GameTest
{
	protected Welmerio_PlayerControl Alex;

	protected static Welmerio_ProfileManager Profile
	{
		get { return Welmerio_ProfileManager.Instance; }
	}

	protected static Welmerio_SystemStates.GameState State
	{
		get { return Welmerio_SystemStates.Instance.CurrentState; }
	}

	protected void Play(Welmerio_SystemStates.Scenes scene = Welmerio_SystemStates.Scenes.E_Backyard)
	{
		Alex = Play(scene, null, 9f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
	}

	// A scene part, with its collider a trigger, placed ahead of the player; started on the next frame.
	protected T Place<T>(string name, float ahead = 1f, Action<T> setup = null) where T : Component
	{
		T part = StandIn.Build(() =>
		{
			GameObject go = Host.Obj(name);
			go.transform.position = Alex.transform.position + Alex.transform.forward * ahead;
			T c = Host.Add<T>(go);
			Collider trigger = go.GetComponent<Collider>() ?? go.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			if (setup != null)
				setup(c);
			return c;
		});
		StandIn.Step();
		return part;
	}

	// The player's collider stepping into a trigger and staying, as the physics step reports it.
	protected void Enter(Component trigger)
	{
		Collider player = Alex.GetComponent<Collider>();
		trigger.gameObject.SendMessage("OnTriggerEnter", player, SendMessageOptions.DontRequireReceiver);
		trigger.gameObject.SendMessage("OnTriggerStay", player, SendMessageOptions.DontRequireReceiver);
	}

	protected void Leave(Component trigger)
	{
		trigger.gameObject.SendMessage("OnTriggerExit", Alex.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
	}

	// An action pressed while the player stays in a trigger that reads it in its stay message, as that frame's physics step sends it.
	protected void PressIn(Component trigger, string action, float wait = 0.5f)
	{
		ReInput.Press(action);
		StandIn.Step();
		trigger.gameObject.SendMessage("OnTriggerStay", Alex.GetComponent<Collider>());
		StandIn.Wait(wait);
	}

	// A carried item's slot clicked in the open inventory.
	protected static void UseItem(string slot)
	{
		Assert.True(UnityEngine.EventSystems.EventSystem.current.Click(Welmerio_Inventory.Instance.GetComponentsInChildren<Welmerio_InventoryItem>().Single(s => s.name == slot).gameObject));
		StandIn.Wait(0.5f);
	}

	// An animation event of the player's clip, with its stage.
	protected void Event(string name, params int[] stages)
	{
		foreach (int stage in stages)
		{
			Alex.gameObject.SendMessage(name, stage);
			StandIn.Step();
		}
	}
}
