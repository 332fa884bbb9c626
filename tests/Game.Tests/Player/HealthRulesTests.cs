/*
 * Checks the rules of health by setting the profile's Current record directly, then driving the
 * player's damage entry points: ReceiveDamage, the PDamage blow handlers and trigger messages. The
 * tests cover healing, growing health slots, damage refused in some states, hit animations, tips,
 * the different deaths and footsteps. Hit builds the damage value every test feeds in.
 */
using System.Linq;
using UnityEngine;
using Welmerio.Common;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Player;
using Welmerio.System;
using Xunit;

// The rules healing, damage, death and footsteps rest on.
public class HealthRulesTests : PlayerTest
{
	/// <summary>
	/// The origin is a new scene object turned about the vertical axis only, and its yaw decides
	/// the hit's direction. Each call leaves that object in the scene.
	/// </summary>
	static Welmerio_Damage Hit(float damage, int id = 0, float originYaw = 0f)
	{
		Transform origin = new GameObject("Enemy").transform;
		origin.rotation = Quaternion.Euler(0f, originYaw, 0f);
		return new Welmerio_Damage { Damage = damage, DamageId = id, Origin = origin };
	}

	// Nothing is healed, and no string spent, at full health or without strings.
	[Theory]
	[InlineData(200f, 3, false)]
	[InlineData(60f, 0, false)]
	[InlineData(60f, 3, true)]
	public void HealSpendsAStringOnlyBelowFullHealth(float health, int strings, bool heals)
	{
		PlayWithTools();
		Current.CurrentHealth = health;
		Current.Objects[(int)Welmerio_Object.Id.HealthString].Count = strings;
		Rewired.ReInput.Press("Heal");
		StandIn.Step(2);
		// A second press while healing spends nothing.
		Rewired.ReInput.Press("Heal");
		StandIn.Wait(3f);
		// Worked cases: 60 health with 3 strings ends at 200 with 2 strings, 200 with 3 keeps both
		// values, and 60 with 0 strings stays at 60.
		Assert.Equal(heals ? strings - 1 : strings, Profile.GetObjectCount(Welmerio_Object.Id.HealthString));
		Assert.Equal(heals ? 200f : health, Current.CurrentHealth);
		NoErrors();
	}

	// Three halves make one more slot; the sixth slot is an achievement.
	[Theory]
	[InlineData(4, 3, 5, false)]
	[InlineData(5, 3, 6, true)]
	[InlineData(4, 2, 4, false)]
	public void OrbHalvesAddAHealthSlot(int slots, int halves, int newSlots, bool achievement)
	{
		PlayWithTools();
		Current.HealthSlots = slots;
		// Halves are collected by offset from OrbHalf1, so the count is taken in consecutive ids.
		for (int i = 0; i < halves; i++)
			Profile.CollectObject(Welmerio_Object.Id.OrbHalf1 + i);
		P.PActions.AddNewHealthSlot();
		StandIn.Wait(2f);
		Assert.Equal(newSlots, Current.HealthSlots);
		// With three halves, health refills to 50 per slot: 4 slots become 5 and 250 health, 5
		// become 6 and 300. With two halves the slots stay and health stays at 200.
		Assert.Equal(halves == 3 ? 50f * newSlots : 200f, Current.CurrentHealth);
		Assert.Equal(achievement, Achieved("ORB_SHARDS"));
		NoErrors();
	}

	[Theory]
	[InlineData(Welmerio_SystemStates.GameState.Action)]
	[InlineData(Welmerio_SystemStates.GameState.Cutscene)]
	[InlineData(Welmerio_SystemStates.GameState.Dying)]
	[InlineData(Welmerio_SystemStates.GameState.Puzzle)]
	[InlineData(Welmerio_SystemStates.GameState.Question)]
	[InlineData(Welmerio_SystemStates.GameState.GameOverMenu)]
	public void DamageIsRefusedWhileThePlayerCannotBeHit(Welmerio_SystemStates.GameState state)
	{
		PlayWithTools();
		// Each refused state is set directly, then all three damage entry points are tried against
		// it.
		Welmerio_SystemStates.Instance.SetState(state);
		P.ReceiveDamage(Hit(50f));
		P.PDamage.TB_PunchDamage(Hit(50f));
		P.PDamage.BC_Damage(Hit(50f));
		StandIn.Wait(2.5f);
		Assert.Equal(200f, Current.CurrentHealth);
		Assert.False(P.PStates.IsRecivingDamage);
		Assert.False(Anim.GetBool("Damage"));
		Assert.False(P.PStates.IsDead);
		NoErrors();
	}

	// A hit from an enemy facing the player's way lands from behind and takes the back animations.
	[Theory]
	[InlineData(0f, 0, 2)]
	[InlineData(0f, 1, 3)]
	[InlineData(0f, 4, 4)]
	[InlineData(180f, 0, 0)]
	[InlineData(180f, 1, 1)]
	public void TheHitsAnimationFollowsWhereItCameFrom(float originYaw, int id, int animation)
	{
		PlayWithTools();
		// Worked cases: at yaw 0, id 0 gives animation 2 and id 1 gives 3; at yaw 180 they give 0
		// and 1; id 4 from yaw 0 gives 4.
		P.ReceiveDamage(Hit(10f, id, originYaw));
		Assert.Equal(animation, Anim.GetInteger("DamageId"));
		NoErrors();
	}

	// Health left at a quarter or less shows the heal tip once; any first hit shows how to heal.
	[Theory]
	[InlineData(160f, true)]
	[InlineData(20f, false)]
	public void ALowHealthShowsTheHealTip(float damage, bool lowTip)
	{
		PlayWithTools();
		// 160 damage leaves 40 of 200, a fifth, so the low tip shows; 20 damage leaves 180, so it
		// does not.
		P.ReceiveDamage(Hit(damage));
		StandIn.Wait(1f);
		Assert.Equal(lowTip, Profile.VisualizedGuide("HealTip0"));
		Assert.True(Profile.VisualizedGuide("UseHealth"));
		Assert.True(Find("_MSG_UsoHeal").activeSelf);
		NoErrors();
	}

	// The king's and the Tellurian's blows: each its sound; a blow that empties health kills through the king's check.
	[Theory]
	[InlineData("TB_PunchDamage", "play_sx_npc_enemy_king_attack_punch_hit")]
	[InlineData("TB_LeapDamage", "play_sx_npc_enemy_king_attack_leap_hit")]
	[InlineData("TB_BashDamage", "play_sx_npc_enemy_king_attack_bash_hit")]
	[InlineData("TE_Jump_Damage", "play_sx_npc_enemy_tellurian_attack_jump_hit")]
	[InlineData("TE_Arms_Damage", "play_sx_npc_enemy_tellurian_attack_arms_hit")]
	public void AnEnemysBlowHurtsWithItsSoundAndKillsAtZero(string blow, string sound)
	{
		PlayWithTools();
		// The blow is sent by name, so each of the five handlers is reached; 150 from 200 leaves
		// 50.
		P.PDamage.SendMessage(blow, Hit(150f));
		Assert.True(Posted(sound));
		// The hit transition is set by hand so the damage clip counts as playing.
		Anim.SetTransition(0, true, "Hit", "Damage");
		StandIn.Wait(1f);
		Assert.True(P.PStates.IsRecivingDamage);
		Assert.Equal(50f, Current.CurrentHealth);
		Assert.False(P.PStates.IsDead);

		// A second blow during the first one's clip is ignored.
		P.PDamage.SendMessage(blow, Hit(150f));
		StandIn.Wait(1f);
		Assert.Equal(50f, Current.CurrentHealth);
		// Going back to Locomotion.Idle ends the hit, so the third blow is taken, and 150 against
		// the 50 left kills.
		Anim.SetState(0, "Locomotion.Idle", null, 0f, 1f, "Damage");
		StandIn.Step();
		P.PDamage.SendMessage(blow, Hit(150f));
		StandIn.Wait(1f);
		Assert.True(P.PStates.IsDead);
		Assert.Equal(0, Anim.GetInteger("DeathId"));
		Assert.True(Anim.GetBool("Die"));
		NoErrors();
	}

	[Fact]
	public void TheBurningCrimsonDissolvesThePlayerUnlessADreamCatcherGuardsHim()
	{
		PlayWithTools();
		P.PStates.IsInsideDreamCatcher = true;
		P.PDamage.BC_Damage(Hit(20f));
		StandIn.Wait(2.5f);
		Assert.False(P.PStates.IsDead);

		P.PStates.IsInsideDreamCatcher = false;
		P.PDamage.BC_Damage(Hit(20f));
		Assert.True(Posted("play_sx_npc_enemy_burningcrimson_attack_hit"));
		StandIn.Wait(2.1f);
		Assert.True(P.PStates.IsDead);
		// Health drops only 20, to 180, yet the player is dead: this blow kills by dissolving. The
		// meshes hide, and a dissolving copy stands at the player's position until it is destroyed
		// within five seconds.
		Assert.Equal(180f, Current.CurrentHealth);
		Assert.All(P.PlayerMeshRenderer, r => Assert.False(r.enabled));
		Welmerio_PlayerDissolve copy = Object.FindObjectOfType<Welmerio_PlayerDissolve>();
		Assert.Equal(P.transform.position, copy.transform.position);
		StandIn.Wait(5f);
		Assert.True(copy == null);
		NoErrors();
	}

	[Fact]
	public void TheFairysHugHidesTheBackpackUntilTheHitEnds()
	{
		PlayWithTools();
		Profile.CollectObject(Welmerio_Object.Id.Backpack);
		StandIn.Step();
		// The hug uses damage id 6; the backpack must be collected first so that it exists to be
		// hidden.
		P.PDamage.BF_HugStart(false);
		Assert.Equal(6, Anim.GetInteger("DamageId"));
		Anim.SetTransition(0, true, "Hug", "Damage");
		StandIn.Step(2);
		Assert.False(P.PBackPack.BackackGO.activeSelf);
		Anim.SetState(0, "Locomotion.Idle", null, 0f, 1f, "Damage");
		StandIn.Step(2);
		Assert.False(P.PStates.IsRecivingDamage);
		Assert.True(P.PBackPack.BackackGO.activeSelf);
		NoErrors();
	}

	[Fact]
	public void DeathClosesTheGlyphWheelAndTheClipsEndLeavesARagdollInPlace()
	{
		PlayWithTools();
		// The wheel is opened and made controllable first, so Die can be seen closing it.
		Rewired.ReInput.Press("Symbol");
		StandIn.Step(2);
		P.SendMessage("_eventGlyphSelection", 1);
		StandIn.Wait(0.5f);
		Assert.True(Welmerio_Symbols.Instance.CanControll);
		P.transform.position = new Vector3(2f, 0f, 3f);
		P.Die();
		Assert.False(Welmerio_Symbols.Instance.CanControll);
		Assert.False(P.PComponents.LookAt.enabled);

		// The player is kept in a local before the clip's end, so the deactivated object itself is
		// checked; the ragdoll clone appears where the player stood.
		Welmerio_PlayerControl player = P;
		P.SendMessage("DeathAnimationEnded");
		Assert.False(player.gameObject.activeSelf);
		Transform ragdoll = GameObject.Find("AlexRagdoll(Clone)").transform;
		Assert.Equal(new Vector3(2f, 0f, 3f), ragdoll.position);
		NoErrors();
	}

	[Fact]
	public void TheCheatForMaximumLifeTakesNoHealth()
	{
		PlayWithTools();
		// With the cheat flag on, both damage entry points leave health at 200, even for 300
		// damage.
		P.PStates.CHE_MaximumLife = true;
		P.ReceiveDamage(Hit(300f));
		P.PDamage.ReceiveDamage(300f);
		StandIn.Wait(1f);
		Assert.Equal(200f, Current.CurrentHealth);
		Assert.False(P.PStates.IsDead);
		NoErrors();
	}

	[Fact]
	public void NoStepIsHeardFromARestingBodyOrAFloorThatIsNotWalkable()
	{
		PlayWithTools();
		GameObject foot = Find("LeftFoot");
		Collider floor = GameObject.Find("Floor").GetComponent<Collider>();
		StandIn.Wait(1f);
		// No velocity has been set, so the body is at rest and the strike posts no step.
		foot.SendMessage("OnTriggerEnter", floor);
		Assert.False(Posted("play_sx_player_fs_walk"));

		P.PComponents.RigidBody.velocity = new Vector3(0f, 0f, 1f);
		// The body moves now, but the floor is put on layer 2, which does not count as walkable
		// ground.
		floor.gameObject.layer = 2;
		foot.SendMessage("OnTriggerEnter", floor);
		Assert.False(Posted("play_sx_player_fs_walk"));

		// In a puddle, a step on walkable ground splashes too (once the last strike's pause is over).
		floor.gameObject.layer = 0;
		StandIn.Wait(0.4f);
		P.PComponents.RigidBody.velocity = new Vector3(0f, 0f, 1f);
		Welmerio_FootstepArea puddle = new GameObject("Puddle").AddComponent<Welmerio_FootstepArea>();
		puddle.Type = Welmerio_FootstepArea.AreaType.Puddle;
		puddle.SendMessage("OnTriggerEnter", P.PComponents.Collider);
		foot.SendMessage("OnTriggerEnter", floor);
		Assert.True(Posted("play_sx_player_fs_walk"));
		Assert.True(Posted("play_sx_player_fs_layer_puddle_small"));
		NoErrors();
	}
}
