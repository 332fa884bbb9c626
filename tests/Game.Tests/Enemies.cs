/*
 * Builds enemies in code for the AI tests, as scheme assets and bodies. A test makes a brain, a
 * sensor and a movement asset, then packs them with state names and typed variables into a scheme.
 * It passes that scheme to Body, which creates the GameObject with the components, bones and named
 * children the brains look up, and calls OnFloor once a frame has run. State ids and variable
 * indexes are positions in the arrays given here.
 */
using System.Linq;
using GARVALIX;
using GARVALIX.Scheme;
using GARVALIX.Scheme.Base.Brain;
using GARVALIX.Scheme.Base.Movement;
using GARVALIX.Scheme.Base.Sensor;
using GARVALIX.Scheme.States;
using GARVALIX.Scheme.Variable;
using UnityEngine;
using UnityEngine.AI;
using AI = GARVALIX.GARVALIX;

// The enemies as their prefabs and scheme assets hold them, for the tests of the AI and of the hit boxes that strike it.
public static class Enemies
{
	// The layer of the walls that hide the player from the sensors' line checks.
	public const int WallLayer = 9;

	/// <summary>
	/// The order of the states array is kept, so a state's id is its index. The params variables
	/// keep their order too, which is what an index such as HealthVariable refers to.
	/// </summary>
	public static GARVALIX_Scheme Scheme(GARVALIX_Brain brain, GARVALIX_Sensor sensor, GARVALIX_Move move, string[] states, params GARVALIX_Variable[] variables)
	{
		GARVALIX_Scheme scheme = ScriptableObject.CreateInstance<GARVALIX_Scheme>();
		scheme.Brain = brain;
		scheme.Sensor = sensor;
		scheme.Movement = move;
		scheme.States = states.Select(s => new GARVALIX_State(s)).ToList();
		scheme.Variables = variables.ToList();
		return scheme;
	}

	/// <summary>
	/// Each overload sets only the value field that matches its type.
	/// </summary>
	public static GARVALIX_Variable Var(string name, float value)
	{
		return new GARVALIX_Variable(GARVALIX_VarType.Of.Float) { Name = name, ValueFloat = value };
	}

	public static GARVALIX_Variable Var(string name, int value)
	{
		return new GARVALIX_Variable(GARVALIX_VarType.Of.Int) { Name = name, ValueInteger = value };
	}

	public static GARVALIX_Variable Var(string name, bool value)
	{
		return new GARVALIX_Variable(GARVALIX_VarType.Of.Bool) { Name = name, ValueBool = value };
	}

	public static GARVALIX_Variable Var(string name, Vector3 value)
	{
		return new GARVALIX_Variable(GARVALIX_VarType.Of.Vector3) { Name = name, ValueVector3 = value };
	}

	/// <summary>
	/// The bone names must match the children Body creates. ObstacleLayers is a mask with only bit
	/// 9 set: 1 &lt;&lt; 9 = 512.
	/// </summary>
	public static GARVALIX_SensorPresence Presence()
	{
		GARVALIX_SensorPresence sensor = ScriptableObject.CreateInstance<GARVALIX_SensorPresence>();
		sensor.HeadTransformName = "Head";
		sensor.ChestTransformName = "Chest";
		sensor.PelvisTransformName = "Pelvis";
		sensor.TargetTag = "Player";
		sensor.ObstacleLayers = 1 << WallLayer;
		return sensor;
	}

	/// <summary>
	/// Same settings as Presence, applied to the group sensor.
	/// </summary>
	public static GARVALIX_SensorPresenceGroup PresenceGroup()
	{
		GARVALIX_SensorPresenceGroup sensor = ScriptableObject.CreateInstance<GARVALIX_SensorPresenceGroup>();
		sensor.HeadTransformName = "Head";
		sensor.ChestTransformName = "Chest";
		sensor.PelvisTransformName = "Pelvis";
		sensor.TargetTag = "Player";
		sensor.ObstacleLayers = 1 << WallLayer;
		return sensor;
	}

	public static GARVALIX_MoveAnimator NavMove()
	{
		// The NavMesh setting pairs with the NavMeshAgent that Body adds.
		GARVALIX_MoveAnimator move = ScriptableObject.CreateInstance<GARVALIX_MoveAnimator>();
		move.NavigationSystem = GARVALIX_Move.NavigationType.UnityNavmesh;
		return move;
	}

	// The floor holds the body up: the stand-in solves no contacts, so the body is kept on it as the floor would keep it.
	public static void OnFloor(AI ai)
	{
		// Only y changes; x and z stay where Body put them. The |= keeps any constraints already
		// set.
		Vector3 at = ai.transform.position;
		ai.transform.position = new Vector3(at.x, 0f, at.z);
		ai.AiRigidBody.velocity = Vector3.zero;
		ai.AiRigidBody.constraints |= RigidbodyConstraints.FreezePositionY;
	}

	public static AI Body(string name, GARVALIX_Scheme scheme, Vector3 at, params string[] children)
	{
		// Animator, rigidbody, capsule and agent all exist before the AI component is added.
		GameObject go = Host.Obj(name);
		go.transform.position = at;
		go.AddComponent<Animator>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<CapsuleCollider>();
		go.AddComponent<NavMeshAgent>();
		// Head, Chest and Pelvis all sit one unit above the root, under the names the presence
		// sensors are given.
		foreach (string bone in new[] { "Head", "Chest", "Pelvis" })
			Host.Obj(bone, go.transform).transform.localPosition = Vector3.up;
		Host.Obj("Mesh", go.transform).AddComponent<MeshRenderer>();
		foreach (string child in children)
			Host.Obj(child, go.transform);
		// The scheme is assigned right after the component is added, once every child is in place.
		AI ai = Host.Add<AI>(go);
		ai.AIScheme = scheme;
		// The sight sphere has a 15-unit radius, and its trigger component points back at the
		// body.
		GameObject sight = Host.Obj("Sight", go.transform);
		SphereCollider range = sight.AddComponent<SphereCollider>();
		range.isTrigger = true;
		range.radius = 15f;
		Host.Add<GARVALIX_Trigger>(sight).AIComponent = ai;
		return ai;
	}
}
