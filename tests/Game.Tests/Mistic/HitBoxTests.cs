/*
 * Each test owns Death and Light and switches the flashlight on. It builds an enemy five units
 * ahead from a brain, its state names and its variables, then wraps a hit box around it and fires
 * the amulet's beam. Finally it reads the brain's variables, its animator flags and the sounds
 * that were posted.
 */
using GARVALIX.Scheme.Base.Brain;
using UnityEngine;
using Welmerio.Mistic;
using Welmerio.System;
using Xunit;
using AI = GARVALIX.GARVALIX;
using Scenes = Welmerio.System.Welmerio_SystemStates.Scenes;

// The enemies' hit boxes: whatever glyph the amulet holds, they take only Death, and its spent power reaches the brain.
public class HitBoxTests : MisticTest
{
	[Fact]
	public void BlueFairyHitBoxSendsFiftyDeathDamageToTheBrainUntilItDies()
	{
		Play(Scenes.D_House, new[] { Glyphs.Death, Glyphs.Light });
		LightOn();
		// Health is variable 0 of the brain made by BlueFairyBrain and starts at 100. One Death
		// beam leaves 50, and the second puts the brain in its final state.
		AI fairy = Enemy("BlueFairy", BlueFairyBrain(), BlueFairyStates, Ahead(5f), Var("Health", 100f));
		Welmerio_MisitcBlueFairy box = HitBox<Welmerio_MisitcBlueFairy>(fairy, m => m.BlueFairyAI = fairy);
		StandIn.Wait(1.5f);
		Assert.Equal(Glyphs.Death, box.Type);

		Beam(Glyphs.Death);
		Assert.Equal(50f, fairy.GetFloatVariable(0));
		Assert.True(fairy.AIAnimator.GetBool("Damage"));
		Assert.True(Posted("play_sx_player_bluefairy_dealdamage"));
		Beam(Glyphs.Death);
		Assert.Equal(fairy.Brain.FinalStateId, fairy.Brain.CurrentState);
		// The collider is checked two steps after the death, not on the same frame.
		StandIn.Step(2);
		Assert.False(box.GetComponent<Collider>().enabled);
		NoErrors();
	}

	[Fact]
	public void BurningCrimsonHitBoxMakesTheBrainLaugh()
	{
		Play(Scenes.F_Forest, new[] { Glyphs.Death, Glyphs.Light });
		LightOn();
		// The state ids match the positions of the state names given to Enemy below: 0 for
		// Patrolling through 4 for Dead.
		GARVALIX_BrainBurningCrimson brain = UnityEngine.ScriptableObject.CreateInstance<GARVALIX_BrainBurningCrimson>();
		brain.AttackSFXName = "AttackVFX";
		brain.PatrollingStateId = 0;
		brain.ChasingStateId = 1;
		brain.AttackingStateId = 2;
		brain.StunStateId = 3;
		brain.FinalStateId = 4;
		AI crimson = Enemy("BurningCrimson", brain, new[] { "Patrolling", "Chasing", "Attacking", "Stun", "Dead" }, Ahead(5f));
		Welmerio_MisticBurningCrimson box = HitBox<Welmerio_MisticBurningCrimson>(crimson, m => m.BurningCrimsonAI = crimson);
		StandIn.Wait(1f);

		Beam(Glyphs.Death);
		Assert.True(crimson.AIAnimator.GetBool("Laugh"));
		Assert.True(Posted("play_sx_npc_enemy_burningcrimson_laugh"));
		NoErrors();
	}

	// The hit box takes the glyph the amulet held as it woke, then holds to Death: another glyph's beam spends nothing.
	[Fact]
	public void AHitBoxTakesOnlyTheDeathGlyph()
	{
		Play(Scenes.D_House, new[] { Glyphs.Death, Glyphs.Light }, pm => pm.CurrentProfile.SelectedGlyph = 0);
		LightOn();
		AI fairy = Enemy("BlueFairy", BlueFairyBrain(), BlueFairyStates, Ahead(5f), Var("Health", 100f));
		Welmerio_MisitcBlueFairy box = HitBox<Welmerio_MisitcBlueFairy>(fairy, m => { m.BlueFairyAI = fairy; m.Type = Glyphs.Sun; });
		// The loop waits at most 30 steps for the box to drop Sun, so a box that never changes
		// fails the assert instead of stepping on forever.
		for (int i = 0; i < 30 && box.Type == Glyphs.Sun; i++)
			StandIn.Step();
		Assert.Equal(Glyphs.Light, box.Type);
		StandIn.Step(2);
		Assert.Equal(Glyphs.Death, box.Type);

		Beam(Glyphs.Light);
		Assert.Equal(Welmerio.Player.Welmerio_PlayerAmulet.PowerStates.Idle, Power.PowerState);
		Assert.Equal(100f, fairy.GetFloatVariable(0));
		NoErrors();
	}
}
