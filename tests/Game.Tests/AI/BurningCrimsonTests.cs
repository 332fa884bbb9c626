/*
 * Tests the forest's fire hound from patrol to kill. BurningCrimson builds the brain, the scheme,
 * a two-point patrol and the body with the amulet's target, steps one frame and settles it on the
 * floor. The single fact then plays the engine's part: sight triggers, a dream catcher zone, the
 * amulet and the attack animation event. After each it checks the brain's state, the posted sound
 * events and the player's death.
 */
using System.Linq;
using GARVALIX.Scheme.Base.Brain;
using UnityEngine;
using Welmerio.Mistic;
using Welmerio.System;
using Xunit;
using AI = GARVALIX.GARVALIX;
using static Enemies;

public class BurningCrimsonTests : AiTest
{
	/// <summary>
	/// These ids index the state names listed at 684 in the same order, so both must change
	/// together.
	/// </summary>
	const int Patrolling = 0, Chasing = 1, Attacking = 2, Stun = 3, Dead = 4;

	// The forest's fire hound, with its fire effect, its patrol and the amulet's target on its body.
	static AI BurningCrimson(Vector3 at)
	{
		GARVALIX_BrainBurningCrimson brain = Brain<GARVALIX_BrainBurningCrimson>(b =>
		{
			b.InitialStateId = Patrolling;
			b.FinalStateId = Dead;
			b.PatrollingStateId = Patrolling;
			b.ChasingStateId = Chasing;
			b.AttackingStateId = Attacking;
			b.StunStateId = Stun;
			// The brain is given the name of the body's "FireVFX" child; after the Attack event
			// the test expects that child to be gone.
			b.AttackSFXName = "FireVFX";
		});
		var scheme = Scheme(brain, Presence(), NavMove(), new[] { "Patrolling", "Chasing", "Attacking", "Stun", "Dead" });
		// The patrol is made before the body so that the body's PatrolManager can point at it.
		GARVALIX.GARVALIX_PatrolManager patrol = StandIn.Build(() => Patrol("PatrolForest", new Vector3(-10f, 0f, 0f), new Vector3(10f, 0f, 0f)));
		AI ai = StandIn.Build(() =>
		{
			AI body = Body("BurningCrimson", scheme, at, "FireVFX");
			body.PatrolManager = patrol;
			Host.Add<Welmerio_MisticBurningCrimson>(body.gameObject).BurningCrimsonAI = body;
			return body;
		});
		StandIn.Step(1);
		OnFloor(ai);
		return ai;
	}

	[Fact]
	public void BurningCrimsonLaughsAtTheAmuletIsHeldOffByTheDreamCatcherAndBurnsThePlayer()
	{
		// The player stands at z 30 and the hound at z 10, twenty units apart.
		Enter(Welmerio_SystemStates.Scenes.F_Forest, new Vector3(0f, 0f, 30f));
		AI hound = BurningCrimson(new Vector3(0f, 0f, 10f));
		StandIn.Wait(4f);
		Assert.Contains("soundbank_npc_burningcrimson", AkBankManager.LoadedBanks);
		Assert.True(Posted("play_sx_npc_enemy_burningcrimson_idle"));
		Assert.Equal(Patrolling, hound.Brain.CurrentState);

		Sees(hound);
		Assert.Equal(Chasing, hound.Brain.CurrentState);
		Assert.True(Posted("play_mx_forest_amb_firehound_aggro"));

		// Inside a dream catcher's zone the chase ends; out of it, it starts again.
		GameObject zone = Host.Obj("DreamCatcherZone");
		zone.AddComponent<SphereCollider>().isTrigger = true;
		zone.AddComponent<Welmerio_SafeDreamCatcherZone>();
		// Trigger messages are sent by hand, so the zone's collider needs no particular size or
		// place.
		zone.SendMessage("OnTriggerEnter", Player.PComponents.Collider);
		StandIn.Step(2);
		Assert.Equal(Patrolling, hound.Brain.CurrentState);
		zone.SendMessage("OnTriggerExit", Player.PComponents.Collider);
		StandIn.Step(2);
		Assert.Equal(Chasing, hound.Brain.CurrentState);

		// The amulet only makes it laugh, once.
		Welmerio_MisticBurningCrimson target = hound.GetComponent<Welmerio_MisticBurningCrimson>();
		target.UnlockElement();
		// The amulet is used twice so the count below can show that the laugh sound is posted only
		// once.
		target.UnlockElement();
		Assert.True(hound.AIAnimator.GetBool("Laugh"));
		Assert.Equal(1, AkSoundEngine.Posted.Count(p => p.EventName == "play_sx_npc_enemy_burningcrimson_laugh"));

		// This brings the player within two units of where the hound was placed.
		MovePlayer(new Vector3(0f, 0f, 12f));
		Assert.Equal(Attacking, hound.Brain.CurrentState);
		Assert.True(Posted("play_sx_npc_enemy_burningcrimson_roar"));
		Event(hound, "Attack");
		Assert.True(hound.transform.Find("FireVFX") == null);
		StandIn.Wait(0.5f);
		Assert.True(Posted("play_sx_npc_enemy_burningcrimson_attack_hit"));
		// Death is checked 2.5 seconds after the Attack event.
		StandIn.Wait(2f);
		Assert.True(Player.PStates.IsDead);
		Assert.Equal(1, Profile.TotalDeath);
		NoErrors();
	}
}
