using System.Linq;
using GARVALIX.Scheme;
using GARVALIX.Scheme.Base.Brain;
using GARVALIX.Scheme.Base.Movement;
using GARVALIX.Scheme.Base.Sensor;
using GARVALIX.Scheme.States;
using GARVALIX.Scheme.Variable;
using UnityEngine;
using UnityEngine.AI;
using AI = GARVALIX.GARVALIX;

// The enemies whose hit boxes the amulet strikes, as their prefabs and scheme assets hold them: the real brain with its
// states and variables, a presence sensor and a nav mesh movement, the body, and the sight trigger (on the layer the
// beam ignores, out of the player's reach here).
public abstract partial class MisticTest
{
	// The enemy stands on the floor below the point given.
	protected static AI Enemy(string name, GARVALIX_Brain brain, string[] states, Vector3 at, params GARVALIX_Variable[] variables)
	{
		AI ai = StandIn.Build(() => Body(name, Scheme(brain, states, variables), new Vector3(at.x, 0f, at.z)));
		StandIn.Step();
		Enemies.OnFloor(ai);
		return ai;
	}

	protected static GARVALIX_Scheme Scheme(GARVALIX_Brain brain, string[] states, params GARVALIX_Variable[] variables)
	{
		return Enemies.Scheme(brain, Enemies.Presence(), Enemies.NavMove(), states, variables);
	}

	// The body with the effects the brains look up, its respawn point, and its sight trigger on the layer the beam ignores.
	protected static AI Body(string name, GARVALIX_Scheme scheme, Vector3 at)
	{
		AI ai = Enemies.Body(name, scheme, at, "BeamVFX", "ChargingVFX", "AttackVFX");
		ai.RespawnPoint = Host.Obj(name + "Respawn").transform;
		ai.RespawnPoint.position = at;
		ai.transform.Find("Sight").gameObject.layer = 2;
		return ai;
	}

	// The hit box the beam meets, around the body.
	protected static T HitBox<T>(AI ai, System.Action<T> setup) where T : Component
	{
		return StandIn.Build(() =>
		{
			GameObject box = Host.Obj("HitBox", ai.transform);
			box.transform.localPosition = Vector3.up;
			box.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2.5f, 1.5f);
			T t = Host.Add<T>(box);
			setup(t);
			return t;
		});
	}

	protected static GARVALIX_Variable Var(string name, float value)
	{
		return Enemies.Var(name, value);
	}

	protected static GARVALIX_BrainBlueFairy BlueFairyBrain()
	{
		GARVALIX_BrainBlueFairy brain = ScriptableObject.CreateInstance<GARVALIX_BrainBlueFairy>();
		brain.RespawnMode = GARVALIX_BrainBlueFairy.Respawns.Normal;
		brain.InitialStateId = 0;
		brain.PatrollingStateId = 1;
		brain.ChasingStateId = 2;
		brain.AttackingStateId = 3;
		brain.CooldownStateId = 4;
		brain.SearchingStateId = 5;
		brain.StunStateId = 6;
		brain.FinalStateId = 7;
		brain.HealthVariable = 0;
		brain.DeathCollider = new GARVALIX_BrainBlueFairy.BFCollider { Radius = 0.4f, Height = 0.8f };
		brain.Damage = new[] { new Damages { Id = GARVALIX_BrainBlueFairy.GlyphsIds.Death, Animation = 2, StunAnimation = 1 } };
		return brain;
	}

	protected static readonly string[] BlueFairyStates = { "Respawn", "Patrolling", "Chasing", "Attacking", "Cooldown", "Searching", "Stun", "Dead" };

	// The Tellurian of the final battle, behind the player.
	protected static AI Tellurian()
	{
		GARVALIX_BrainTellurian brain = ScriptableObject.CreateInstance<GARVALIX_BrainTellurian>();
		brain.BeamVFXName = "BeamVFX";
		brain.ChargingVFXName = "ChargingVFX";
		brain.PatrollingStateId = 0;
		brain.ChasingStateId = 1;
		brain.AttackingStateId = 2;
		brain.FinalStateId = 3;
		brain.Attacks = new GARVALIX_BrainTellurian.ThebesAttacks[3];
		Transform beam = Welmerio.Player.Welmerio_PlayerControl.Instance.PFlashLight.FLightTransform;
		return Enemy("Tellurian", brain, new[] { "Patrolling", "Chasing", "Attacking", "Dead" }, beam.position - beam.forward * 30f);
	}
}
