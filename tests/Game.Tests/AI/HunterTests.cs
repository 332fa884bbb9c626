/*
 * Tests the generic hunter. Hunter builds its brain and a scheme whose state names and variables
 * line up with the ids set here. It adds an attack trigger and a sound on entering Attacking, and
 * a change back to patrol on entering SearchFail. It also gives the right arm a damaging trigger.
 * HunterTests can also be used with another sensor or mover.
 */
using GARVALIX.Scheme.Actions;
using GARVALIX.Scheme.Base.Brain;
using GARVALIX.Scheme.Base.Movement;
using GARVALIX.Scheme.Base.Sensor;
using UnityEngine;
using Welmerio.System;
using Xunit;
using AI = GARVALIX.GARVALIX;
using static Enemies;

public class HunterTests : AiTest
{
	/// <summary>
	/// These ids index the state names at 777 in order; the first name is "Patrol", while the
	/// constant is Patrolling.
	/// </summary>
	internal const int Patrolling = 0, Chasing = 1, Attacking = 2, Searching = 3, SearchFail = 4, Dead = 5;

	// The generic hunter's scheme: attack distance, search time-out and radius, attack delay (and the vision sensor's
	// and free mover's variables); attacking triggers the animator's attack and a sound, a failed search goes back to
	// patrol through a change-state action. Presence sensor and nav mesh movement unless others are given.
	internal static AI Hunter(Vector3 at, GARVALIX_Sensor sensor = null, GARVALIX_Move move = null)
	{
		GARVALIX_BrainHunter brain = Brain<GARVALIX_BrainHunter>(b =>
		{
			b.InitialStateId = Patrolling;
			b.FinalStateId = Dead;
			b.ChasingStateId = Chasing;
			b.AttackingStateId = Attacking;
			b.SearchingStateId = Searching;
			b.PatrolingStateId = Patrolling;
			b.SearchFailStateId = SearchFail;
			// Variable ids index the Var list below: 0 is AttackDistance 3, 1 is SearchTimeOut 2,
			// 2 is SearchRadius 4 and 3 is NextAttackDelay 1.
			b.AttackDistanceVariableId = 0;
			b.SearchTimeOutVariableId = 1;
			b.SearchRadiusVariableId = 2;
			b.NextAttackDelayVariableId = 3;
		});
		var scheme = Scheme(brain, sensor ?? Presence(), move ?? NavMove(), new[] { "Patrol", "Chasing", "Attacking", "Searching", "SearchFail", "Dead" },
			Var("AttackDistance", 3f), Var("SearchTimeOut", 2f), Var("SearchRadius", 4f), Var("NextAttackDelay", 1f),
			Var("InSight", false), Var("TargetPosition", Vector3.zero), Var("MaxSpeed", 4f), Var("MinSpeed", 1f), Var("CloseThreshold", 1.5f), Var("Deceleration", 1f));
		// Actions pads the scheme's OnEnter list with nulls up to index 2 before setting the
		// Attacking entry.
		Actions(scheme, true, Attacking,
			Action<GARVALIX_ActionTriggerAnimator>(a => a.Trigger = "Attack"),
			Action<GARVALIX_ActionPlayWwSFX>(a => a.SfxName = "play_sx_npc_hunter_attack"));
		// Entering SearchFail switches straight to Patrolling, which is how a failed search ends
		// back on patrol.
		Actions(scheme, true, SearchFail, Action<GARVALIX_ActionChangeState>(a => a.StateId = Patrolling));
		AI ai = Enemy("Hunter", scheme, at, "RightArm", "_Sensor");
		GameObject arm = ai.transform.Find("RightArm").gameObject;
		arm.AddComponent<BoxCollider>().isTrigger = true;
		arm.AddComponent<Welmerio_TriggerDamage>();
		return ai;
	}

	[Fact]
	public void HunterChasesTheSeenPlayerAttacksAndAfterAFailedSearchPatrolsAgain()
	{
		Enter(Welmerio_SystemStates.Scenes.F_Forest, new Vector3(0f, 0f, 10f));
		AI hunter = Hunter(new Vector3(0f, 0f, 20f));
		StandIn.Wait(3.5f);
		Assert.Equal(Patrolling, hunter.Brain.CurrentState);

		Sees(hunter);
		Assert.Equal(Chasing, hunter.Brain.CurrentState);
		// At z 18 the player is two units from the hunter's start, inside the attack distance of
		// 3.
		MovePlayer(new Vector3(0f, 0f, 18f));
		Assert.Equal(Attacking, hunter.Brain.CurrentState);
		Assert.True(hunter.AIAnimator.GetBool("Attack"));
		// The attack sound is checked one frame after the state change.
		StandIn.Step(1);
		Assert.True(Posted("play_sx_npc_hunter_attack"));
		float health = Profile.CurrentHealth;
		hunter.transform.Find("RightArm").gameObject.SendMessage("OnTriggerEnter", Player.PComponents.Collider);
		StandIn.Wait(1f);
		Assert.True(Profile.CurrentHealth < health);

		Leaves(hunter);
		Assert.Equal(Searching, hunter.Brain.CurrentState);
		// 2.5 seconds is past the search time-out of 2.
		StandIn.Wait(2.5f);
		Assert.Equal(Patrolling, hunter.Brain.CurrentState);
		NoErrors();
	}
}
