/*
 * Drives the final battle's boss through the enemy builders. Tellurian assembles the body, its
 * brain and its child triggers, and Aura builds the glyph circles pointed at that body. Each test
 * enters the final battle with the player at a chosen distance. It then alternates Wait, Step and
 * the animation event names passed to Event, asserting brain states, animator flags, posted
 * sounds, player health and Steam stats. Because the events are fired by hand, each assertion
 * depends on the exact order of the calls before it.
 */
using System.Linq;
using GARVALIX;
using GARVALIX.Scheme.Base.Brain;
using UnityEngine;
using Welmerio.Mistic;
using Welmerio.SceneShots;
using Welmerio.System;
using Xunit;
using AI = GARVALIX.GARVALIX;
using static Enemies;

public class TellurianTests : AiTest
{
	/// <summary>
	/// These are indexes into the four state names passed to Scheme below, in the same order. The
	/// brain's ids and every CurrentState assert compare against them, so reordering one list means
	/// reordering the other.
	/// </summary>
	const int Idle = 0, Chasing = 1, Attacking = 2, Dead = 3;

	// The final battle's boss as its prefab holds it: two arm triggers, the charging and beam effects (the beam with its
	// laser line and the shoot trigger that follows it), kept down until used.
	static AI Tellurian(Vector3 at)
	{
		// The first test puts the player 1.5 units from the boss, inside the 3-unit radius. The
		// second puts the player 30 units away, beyond the largest radius of 15. Chasing is both
		// the start state and the chasing state.
		GARVALIX_BrainTellurian brain = Brain<GARVALIX_BrainTellurian>(b =>
		{
			b.InitialStateId = Chasing;
			b.FinalStateId = Dead;
			b.PatrollingStateId = Idle;
			b.ChasingStateId = Chasing;
			b.AttackingStateId = Attacking;
			// Both names must match children passed to Body below, since the brain is given names
			// rather than references.
			b.ChargingVFXName = "ChargingVFX";
			b.BeamVFXName = "BeamVFX";
			b.Attacks = new[]
			{
				new GARVALIX_BrainTellurian.ThebesAttacks { Radius = 3f, Damage = 20f, Animation = 0, CoolDown = 2f },
				new GARVALIX_BrainTellurian.ThebesAttacks { Radius = 8f, Damage = 30f, Animation = 1, CoolDown = 3f },
				new GARVALIX_BrainTellurian.ThebesAttacks { Radius = 15f, Damage = 50f, Animation = 2, CoolDown = 4f },
			};
		});
		// No sensor is passed, unlike the presence sensors the enemy builders offer.
		var scheme = Scheme(brain, null, NavMove(), new[] { "Idle", "Chasing", "Attacking", "Dead" });
		AI ai = StandIn.Build(() =>
		{
			AI body = Body("Tellurian", scheme, at, "LeftArm", "RightArm", "ChargingVFX", "BeamVFX", "ShootTrigger");
			foreach (string arm in new[] { "LeftArm", "RightArm" })
			{
				// Each arm gets a trigger box and an arm trigger pointing back at the body. The
				// first test sends OnTriggerEnter to LeftArm by hand.
				GameObject hand = body.transform.Find(arm).gameObject;
				hand.AddComponent<BoxCollider>().isTrigger = true;
				Host.Add<GARVALIX_TEArmTrigger>(hand).AI = body;
			}
			// The particle system, its renderer and the laser line are added before the beam is
			// deactivated. The second test expects the Shoot event to make it active again.
			GameObject beam = body.transform.Find("BeamVFX").gameObject;
			beam.AddComponent<ParticleSystem>();
			beam.AddComponent<ParticleSystemRenderer>();
			Host.Add<LaserLineV3D>(beam);
			beam.SetActive(false);
			body.transform.Find("ChargingVFX").gameObject.SetActive(false);
			// The trigger is created under the body, but its Parent is set to the beam's
			// transform, and the second test later looks it up under the beam.
			GameObject shoot = body.transform.Find("ShootTrigger").gameObject;
			shoot.AddComponent<SphereCollider>().isTrigger = true;
			GARVALIX_TEShootTrigger trigger = Host.Add<GARVALIX_TEShootTrigger>(shoot);
			trigger.AI = body;
			trigger.Parent = beam.transform;
			return body;
		});
		// One frame runs before OnFloor sets y to 0 and freezes vertical motion.
		StandIn.Step(1);
		OnFloor(ai);
		return ai;
	}

	// The glyph circles: Death first, then Rebirth, each at its place, with the trigger that tells the player stands in.
	static Welmerio_GlyphAura Aura(AI tellurian)
	{
		return StandIn.Build(() =>
		{
			Welmerio_GlyphAura aura = Host.Add<Welmerio_GlyphAura>(Host.Obj("GlyphAura"));
			aura.Tellurian = tellurian;
			// The first test waits the same 2 seconds after the arm attack before checking that
			// the circle is lit.
			aura.ShowAuraDelay = 2f;
			// Order matters: entry 0 is Death and entry 1 is Rebirth. After UnlockElement, the
			// first test expects GetSelectedGlyph to return Rebirth.
			aura.Glyphs = new[] { Glyphs.Death, Glyphs.Rebirth }.Select(g => new Welmerio_GlyphAura.TBGlyphs { Glyph = g, Texture = Host.Blank<Texture2D>(g.ToString()) }).ToArray();
			// Position 0, at (5, 0, 5), is where the first test expects AuraRoot to sit. The
			// Select index names the objects AuraPosition0 and AuraPosition1.
			aura.Positions = new[] { new Vector3(5f, 0f, 5f), new Vector3(-5f, 0f, 5f) }.Select((p, i) =>
			{
				Transform t = Host.Obj("AuraPosition" + i).transform;
				t.position = p;
				return new Welmerio_GlyphAura.TBGlyphPosition { Position = t };
			}).ToArray();
			// The sphere and aura trigger on AuraRoot are what the first test's OnTriggerStay
			// message reaches.
			aura.AuraRoot.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			Host.Add<Welmerio_AuraTrigger>(aura.AuraRoot.gameObject);
			return aura;
		});
	}

	[Fact]
	public void TheTellurianStrikesCowersBeforeTheChargingAmuletAndTheMoonsDeathGlyphKillsIt()
	{
		// The player at z 11.5 and the boss at z 10 are 1.5 units apart, within the 3-unit arm
		// radius.
		Enter(Welmerio_SystemStates.Scenes.H_FinalBattle, new Vector3(0f, 0f, 11.5f));
		AI tellurian = Tellurian(new Vector3(0f, 0f, 10f));
		Welmerio_GlyphAura aura = Aura(tellurian);
		Welmerio_SceneShotTellurianDeath shot = StandIn.Build(() => Host.Add<Welmerio_SceneShotTellurianDeath>(Host.Obj("ShotTellurianDeath")));
		shot.TellurianAI = tellurian;
		shot.Tellurian = tellurian.transform;
		// The moon is wired only to the aura and the shot. UnlockElement reaches the boss through
		// those two, never directly.
		Welmerio_MisticMoon moon = StandIn.Build(() => Host.Add<Welmerio_MisticMoon>(Host.Obj("Moon")));
		moon.Aura = aura;
		moon.Shot = shot;
		// The checks below see only what was loaded and posted within these 1.5 seconds.
		StandIn.Wait(1.5f);
		Assert.Contains("soundbank_npc_tellurian", AkBankManager.LoadedBanks);

		// The player close by: the arms.
		Assert.Equal(Attacking, tellurian.Brain.CurrentState);
		Assert.True(Posted("play_sx_npc_enemy_tellurian_attack_arms"));
		// After AttkStart the arm collider must be enabled. The hit is then delivered by
		// SendMessage rather than by a physics step.
		Event(tellurian, "AttkStart");
		GameObject arm = tellurian.transform.Find("LeftArm").gameObject;
		Assert.True(arm.GetComponent<Collider>().enabled);
		// Health is read just before the hit so the drop can be compared.
		float health = Profile.CurrentHealth;
		arm.SendMessage("OnTriggerEnter", Player.PComponents.Collider);
		StandIn.Wait(0.5f);
		Assert.True(Profile.CurrentHealth < health);
		Assert.True(Posted("play_sx_npc_enemy_tellurian_attack_arms_hit"));
		Event(tellurian, "AttkStop");

		// The Death glyph's circle lights up; standing in it with the amulet charging makes the Tellurian cower.
		StandIn.Wait(2f);
		Assert.True(aura.AuraRoot.gameObject.activeSelf);
		Assert.Equal(aura.Positions[0].Position.position, aura.AuraRoot.position);
		Assert.True(Posted("play_sx_env_finalbattle_spellcircle_illuminate"));
		// The player is moved one unit past the circle's centre, and the stay message is sent by
		// hand.
		MovePlayer(aura.AuraRoot.position + Vector3.forward);
		aura.AuraRoot.gameObject.SendMessage("OnTriggerStay", Player.PComponents.Collider);
		StandIn.Step(2);
		Assert.True(tellurian.AIAnimator.GetBool("IsProtecting"));
		Assert.True(Posted("play_sx_npc_enemy_tellurian_cowering"));
		Assert.True(Posted("play_sx_env_finalbattle_glyph_charge_up"));

		// The amulet's charge on the moon takes the circle's glyph: the Tellurian screams, and the death shot kills it.
		moon.UnlockElement();
		StandIn.Step(2);
		Assert.True(tellurian.AIAnimator.GetBool("Scream"));
		Assert.Equal(Glyphs.Rebirth, aura.GetSelectedGlyph());
		// Three seconds cover the scream and the death shot, after which Dead, the Die flag and
		// the music stop are expected.
		StandIn.Wait(3f);
		Assert.Equal(Dead, tellurian.Brain.CurrentState);
		Assert.True(tellurian.AIAnimator.GetBool("Die"));
		Assert.True(Posted("stop_mx_finale_amb_tellurian_fight"));
		// GetStat must succeed, and the stat must be exactly 1 after one kill.
		Assert.True(Steamworks.SteamUserStats.GetStat("DEFEAT_TELLURIAN", out int defeated) && defeated == 1);
		StandIn.Step(2);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, Welmerio_SystemStates.Instance.CurrentState);
		NoErrors();
	}

	[Fact]
	public void TheTellurianLeapsAtAFarPlayerIsResetByTheLimboAndItsBeamBurnsThePlayer()
	{
		// The player at z 40 and the boss at z 10 are 30 units apart, beyond every attack radius.
		Enter(Welmerio_SystemStates.Scenes.H_FinalBattle, new Vector3(0f, 0f, 40f));
		AI tellurian = Tellurian(new Vector3(0f, 0f, 10f));
		StandIn.Wait(1.5f);

		// Beyond the beam's reach it leaps; the leap's root motion carries it next to the player.
		Assert.Equal(Attacking, tellurian.Brain.CurrentState);
		Assert.True(Posted("play_sx_npc_enemy_tellurian_attack_jump"));
		// During the jump the body's collider is expected to be off.
		Event(tellurian, "JumpStart");
		Assert.False(tellurian.GetComponent<Collider>().enabled);
		// Root motion is not played here, so the body is placed at z 36, four units short of the
		// player, before JumpEnd.
		tellurian.transform.position = new Vector3(0f, 0f, 36f);
		float health = Profile.CurrentHealth;
		Event(tellurian, "JumpEnd");
		StandIn.Wait(1f);
		Assert.True(tellurian.GetComponent<Collider>().enabled);
		// The health drop must be 120, compared to 3 decimal places.
		Assert.Equal(health - 120f, Profile.CurrentHealth, 3);
		Assert.True(Posted("play_sx_npc_enemy_tellurian_attack_jump_hit"));

		// Whoever falls off the arena is put back.
		Welmerio_Limbo limbo = StandIn.Build(() => Host.Add<Welmerio_Limbo>(Host.Obj("Limbo")));
		limbo.TellGARVALIX = tellurian;
		limbo.TellRigidbody = tellurian.AiRigidBody;
		limbo.PlayerResetPos.position = new Vector3(0f, 0f, 25f);
		limbo.EnemyResetPos.position = new Vector3(0f, 0f, 10f);
		// The boss enters first, then the player. The state turns to Action at once and back to
		// Playing within 0.2 seconds, with both bodies at their reset positions.
		limbo.gameObject.SendMessage("OnTriggerEnter", tellurian.GetComponent<Collider>());
		limbo.gameObject.SendMessage("OnTriggerEnter", Player.PComponents.Collider);
		Assert.Equal(Welmerio_SystemStates.GameState.Action, Welmerio_SystemStates.Instance.CurrentState);
		StandIn.Wait(0.2f);
		Assert.Equal(new Vector3(0f, 0f, 10f), tellurian.transform.position);
		Assert.Equal(new Vector3(0f, 0f, 25f), Player.transform.position);
		Assert.False(tellurian.AiRigidBody.isKinematic);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, Welmerio_SystemStates.Instance.CurrentState);

		// After the leap's cooldown it chooses again (seeded so that its next random choice is the beam).
		while (tellurian.Brain.CurrentState != Chasing)
			StandIn.Step(1);
		// Seed 0 is set between the loop and the two steps in which the new choice is expected, so
		// the draws in those steps start from a known state.
		StandIn.SeedRandom(0);
		StandIn.Step(2);
		Assert.Equal(Attacking, tellurian.Brain.CurrentState);
		Assert.True(tellurian.transform.Find("ChargingVFX").gameObject.activeSelf);
		Assert.True(Posted("play_sx_npc_enemy_tellurian_attack_magicspell"));
		Event(tellurian, "Shoot");
		GameObject beam = tellurian.transform.Find("BeamVFX").gameObject;
		Assert.True(beam.activeSelf);
		StandIn.Step(1);
		// The trigger is looked up under the beam and fed the player's collider directly.
		beam.transform.Find("ShootTrigger").gameObject.SendMessage("OnTriggerEnter", Player.PComponents.Collider);
		Assert.True(Posted("play_sx_npc_enemy_tellurian_attack_magicspell_hit"));
		// After 2.5 seconds of the beam, the player is expected dead.
		StandIn.Wait(2.5f);
		Assert.True(Player.PStates.IsDead);
		NoErrors();
	}
}
