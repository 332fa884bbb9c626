/*
 * Covers the backyard boss. Thebes builds a brain whose health reads the scheme's Health variable,
 * adds full-body IK and one arm trigger per hand, and puts the boss 30 units from the player. One
 * test wakes the boss through the glyph unlocker, walks the player in for the roar and an arm hit,
 * then damages it through the brain until it dies and is removed. The other marks the boss
 * defeated in the profile before loading and expects it gone.
 */
using System.Linq;
using GARVALIX;
using GARVALIX.Scheme.Base.Brain;
using RootMotion.FinalIK;
using UnityEngine;
using Welmerio.Common;
using Welmerio.Mistic;
using Welmerio.System;
using Xunit;
using AI = GARVALIX.GARVALIX;
using static Enemies;

public class ThebesTests : AiTest
{
	/// <summary>
	/// These are indexes into the state names given to Scheme, in that order.
	/// </summary>
	const int Idle = 0, Chasing = 1, Attacking = 2, Dead = 3;

	// The backyard's boss as its prefab holds it: full-body IK, and an arm trigger on each hand (right: Side 1).
	static AI Thebes(Vector3 at)
	{
		GARVALIX_BrainThebes brain = Brain<GARVALIX_BrainThebes>(b =>
		{
			b.InitialStateId = Chasing;
			b.FinalStateId = Dead;
			b.PatrollingStateId = Idle;
			b.ChasingStateId = Chasing;
			b.AttackingStateId = Attacking;
			// Index 0 is the first scheme variable, Health, starting at 300. The test's hits of
			// 200 and 150 total 350; the first alone leaves 100.
			b.HealthVariable = 0;
			// Two attacks share radius 3, so at close range either arm may swing, and the test
			// looks for whichever collider is enabled.
			b.Attacks = new[]
			{
				new GARVALIX_BrainThebes.ThebesAttacks { Radius = 3f, Damage = 20f, Animation = 0, CoolDown = 2f },
				new GARVALIX_BrainThebes.ThebesAttacks { Radius = 3f, Damage = 25f, Animation = 1, CoolDown = 2f },
				new GARVALIX_BrainThebes.ThebesAttacks { Radius = 8f, Damage = 30f, Animation = 2, CoolDown = 3f },
			};
		});
		var scheme = Scheme(brain, null, NavMove(), new[] { "Idle", "Chasing", "Attacking", "Dead" }, Var("Health", 300f));
		AI ai = StandIn.Build(() =>
		{
			// These child names are the ones the arm loop below and the first test look up.
			AI body = Body("KingOfThebes", scheme, at, "LeftArmHit", "RightArmHit");
			body.gameObject.AddComponent<FullBodyBipedIK>();
			body.gameObject.AddComponent<GrounderFBBIK>();
			foreach (string arm in new[] { "LeftArmHit", "RightArmHit" })
			{
				GameObject hand = body.transform.Find(arm).gameObject;
				hand.AddComponent<BoxCollider>().isTrigger = true;
				Host.Add<GARVALIX_TBArmTrigger>(hand).Side = arm == "RightArmHit" ? 1 : -1;
			}
			return body;
		});
		StandIn.Step(1);
		OnFloor(ai);
		return ai;
	}

	[Fact]
	public void TheGlyphUnlockerWakesThebesWhoScreamsHitsThePlayerAndDiesDefeated()
	{
		// The player at z 40 and the boss at z 10 are 30 units apart.
		Enter(Welmerio_SystemStates.Scenes.E_Backyard, new Vector3(0f, 0f, 40f));
		AI thebes = Thebes(new Vector3(0f, 0f, 10f));
		StandIn.Wait(1f);
		// The boss is still inactive here while its sound bank is already loaded.
		Assert.False(thebes.gameObject.activeSelf);
		Assert.Contains("soundbank_npc_thebes", AkBankManager.LoadedBanks);

		// The glyph's message calls back ActivateThebes once it is read.
		Welmerio_Glyph_Unlocker unlocker = StandIn.Build(() => Host.Add<Welmerio_Glyph_Unlocker>(Host.Obj("GlyphUnlocker")));
		unlocker.ThebesGO = thebes.gameObject;
		unlocker.ActivateThebes();
		StandIn.Step(1);
		Assert.True(thebes.gameObject.activeSelf);
		Assert.True(Posted("play_sx_npc_enemy_king_idle"));
		Assert.True(Posted("play_mx_backyard_amb_thebes_fight"));

		// At z 22 the player is 12 units from the boss: close enough for the scream but beyond the
		// 8-unit radius.
		MovePlayer(new Vector3(0f, 0f, 22f));
		Assert.True(thebes.AIAnimator.GetBool("Scream"));
		Assert.True(Posted("play_sx_npc_enemy_king_roar"));

		// At z 12 the player is 2 units away, inside the 3-unit radius.
		MovePlayer(new Vector3(0f, 0f, 12f));
		Assert.Equal(Attacking, thebes.Brain.CurrentState);
		Event(thebes, "Attack");
		// The arm whose hit the attack turned on strikes the player.
		Collider arm = new[] { "LeftArmHit", "RightArmHit" }.Select(n => thebes.transform.Find(n).GetComponent<Collider>()).Single(c => c.enabled);
		float health = Profile.CurrentHealth;
		arm.gameObject.SendMessage("OnTriggerEnter", Player.PComponents.Collider);
		StandIn.Wait(0.5f);
		Assert.True(Profile.CurrentHealth < health);
		Assert.True(Posted("play_sx_npc_enemy_king_attack_punch_hit") || Posted("play_sx_npc_enemy_king_attack_bash_hit"));
		// A second after the roar the player staggers from it.
		StandIn.Wait(0.5f);
		Assert.Equal(10, Player.PComponents.Animator.GetInteger("ActionId"));

		// The glyphs' hits (nothing in src/ sends them to Thebes: the brain's entry is called as they would).
		thebes.Brain.ReceiveDamage(new Welmerio_Damage { Damage = 200f, Origin = Player.transform });
		Assert.True(Posted("play_sx_npc_enemy_king_takedamage"));
		thebes.Brain.ReceiveDamage(new Welmerio_Damage { Damage = 150f, Origin = Player.transform });
		Assert.Equal(Dead, thebes.Brain.CurrentState);
		Assert.True(Steamworks.SteamUserStats.GetAchievement("DEFEAT_KING_OF_THEBES", out bool got) && got);
		// Eight seconds after Dissolve, the boss is destroyed, the profile flag is set and the
		// bank is unloaded.
		Event(thebes, "Dissolve");
		StandIn.Wait(8f);
		Assert.True(Profile.ThebesDefeated);
		// Unity's overloaded equality makes a destroyed object compare equal to null.
		Assert.True(thebes == null);
		Assert.DoesNotContain("soundbank_npc_thebes", AkBankManager.LoadedBanks);
		NoErrors();
	}

	[Fact]
	public void ThebesOnceDefeatedIsGoneWhenTheBackyardLoads()
	{
		// The callback sets the flag before the scene loads, so the boss built next finds it
		// already set.
		Enter(Welmerio_SystemStates.Scenes.E_Backyard, new Vector3(0f, 0f, 40f), () => Profile.ThebesDefeated = true);
		AI thebes = Thebes(new Vector3(0f, 0f, 10f));
		StandIn.Wait(1f);
		Assert.True(thebes == null);
		Assert.DoesNotContain("soundbank_npc_thebes", AkBankManager.LoadedBanks);
		NoErrors();
	}
}
