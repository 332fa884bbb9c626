using System.Linq;
using GARVALIX;
using GARVALIX.Scheme;
using GARVALIX.Scheme.Actions;
using GARVALIX.Scheme.Base.Brain;
using GARVALIX.Scheme.Base.Movement;
using GARVALIX.Scheme.Base.Sensor;
using GARVALIX.Scheme.States;
using GARVALIX.Scheme.Variable;
using UnityEngine;
using UnityEngine.AI;
using Welmerio.Player;
using Welmerio.Scene;
using Welmerio.System;
using AI = GARVALIX.GARVALIX;
using static Enemies;

// The enemies' jobs start in a game scene with a new game's profile; each test builds the enemy as its prefab and
// scheme asset hold it, and sends the trigger messages and animation events the engine would.
public abstract class AiTest : GameTest
{
	protected static Welmerio_PlayerControl Player
	{
		get { return Welmerio_PlayerControl.Instance; }
	}

	protected static Welmerio_Profile Profile
	{
		get { return Welmerio_ProfileManager.Instance.CurrentProfile; }
	}

	// Boots, starts a new game (with what the game so far has put in the profile) in the scene and stands the player at
	// a place (a zero position means "no target" to the sensors, so never the origin).
	protected static Welmerio_PlayerControl Enter(Welmerio_SystemStates.Scenes scene, Vector3 at, System.Action played = null)
	{
		Play(scene, pm =>
		{
			if (played != null)
				played();
		}, 3f);
		// A scene opened by a shot (the final battle) plays once it ends.
		for (int i = 0; i < 1000 && Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing; i++)
			StandIn.Step(1);
		Player.transform.position = at;
		return Player;
	}

	// A few frames let the sensor, the brain and the agent (on the physics step) each take the new place in turn.
	protected static void MovePlayer(Vector3 to)
	{
		Player.transform.position = to;
		StandIn.Step(4);
	}

	// The enter (or leave) actions of a state, as the scheme asset lists them.
	protected static void Actions(GARVALIX_Scheme scheme, bool enter, int state, params GARVALIX_Action[] actions)
	{
		var list = enter ? scheme.OnEnter : scheme.OnLeave;
		while (list.Count <= state)
			list.Add(null);
		list[state] = ScriptableObject.CreateInstance<GARVALIX_SchemeStateActions>();
		list[state].Init(state);
		list[state].Actions.AddRange(actions);
	}

	protected static T Action<T>(System.Action<T> set) where T : GARVALIX_Action
	{
		T action = ScriptableObject.CreateInstance<T>();
		set(action);
		return action;
	}

	protected static T Brain<T>(System.Action<T> set) where T : GARVALIX_Brain
	{
		T brain = ScriptableObject.CreateInstance<T>();
		set(brain);
		return brain;
	}

	// The enemy as its prefab holds it: animator, rigidbody, collider, nav mesh agent, the sensor's bones, the sight
	// trigger that hands the player's entry to GARVALIX, and the named children its brain looks up.
	protected static AI Enemy(string name, GARVALIX_Scheme scheme, Vector3 at, params string[] children)
	{
		AI ai = StandIn.Build(() => Body(name, scheme, at, children));
		StandIn.Step(1);
		OnFloor(ai);
		return ai;
	}

	// The engine's trigger messages for the player walking into and out of the enemy's sight range.
	protected static void Sees(AI ai)
	{
		ai.transform.Find("Sight").gameObject.SendMessage("OnTriggerEnter", Player.PComponents.Collider);
		StandIn.Step(2);
	}

	protected static void Leaves(AI ai)
	{
		ai.transform.Find("Sight").gameObject.SendMessage("OnTriggerExit", Player.PComponents.Collider);
		StandIn.Step(2);
	}

	protected static void Event(AI ai, string id)
	{
		ai.gameObject.SendMessage("brainAnimatorEvent", id);
	}

	protected static void Tag(AI ai, string tag)
	{
		ai.AIAnimator.SetState(0, tag, tag);
	}

	protected static GARVALIX_PatrolManager Patrol(string name, params Vector3[] points)
	{
		GARVALIX_PatrolManager patrol = Host.Add<GARVALIX_PatrolManager>(Host.Obj(name));
		patrol.Waypoints = points.Select((p, i) =>
		{
			Transform t = Host.Obj("Waypoint" + i, patrol.transform).transform;
			t.position = p;
			return t;
		}).ToArray();
		return patrol;
	}

	protected static BoxCollider Wall(Vector3 at, Vector3 size)
	{
		BoxCollider wall = Host.Obj("Wall").AddComponent<BoxCollider>();
		wall.gameObject.layer = WallLayer;
		wall.transform.position = at;
		wall.size = size;
		return wall;
	}
}
