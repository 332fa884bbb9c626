/*
 * Runs the player's everyday jobs from a freshly played scene: getting up from bed, moving, the
 * camera, the flashlight and amulet, switching glyphs, healing, orb slots, damage triggers,
 * footsteps and the animator's tagged states. Each test feeds input through Rewired actions and
 * axes, fires animation events and trigger callbacks with SendMessage, and advances frames with
 * StandIn. It then checks player states, the profile's Current record, animator parameters and the
 * sound events posted. PlayWithTools plays a scene with the player's tools, optionally with a
 * flashlight charge and a scene of its own. Blood and Count are local helpers.
 */
using System.Linq;
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Mistic;
using Welmerio.Player;
using Welmerio.System;
using Xunit;

// The player's jobs, each driven as the engine drives it: Rewired actions, animation events and trigger messages.
public class PlayerJobTests : PlayerTest
{
	[Fact]
	public void TheHouseOfANewGameSeatsThePlayerInBedAndAMoveAxisGetsHimUpAfterTheWait()
	{
		// A new game in the house, without the tools, starts in the bed cutscene with the body
		// kinematic.
		Play(Welmerio_SystemStates.Scenes.D_House);
		Assert.True(P.PStates.IsSitted);
		Assert.Equal(Welmerio_SystemStates.GameState.Cutscene, State);
		Assert.True(P.PComponents.RigidBody.isKinematic);
		Assert.Equal(0, Anim.GetInteger("CutsceneId"));
		Assert.True(Anim.GetBool("Cutscene"));
		// Without the flashlight collected it is hidden and given a quarter charge.
		Assert.False(P.PFlashLight.FLightGO.activeSelf);
		Assert.Equal(0.25f, P.PFlashLight.CurrentEnergy);

		// The sitting clip waits for input; a move axis before the wait is over does nothing.
		P.SendMessage("_eventBedWaitInput");
		// The axis is held from the start, yet Finish turns up only between one second and 2.2
		// seconds, so input before the wait is over is not taken.
		Rewired.ReInput.SetAxis("Move Vertical", 1f);
		StandIn.Wait(1f);
		Assert.False(Anim.GetBool("Finish"));
		StandIn.Wait(1.2f);
		Assert.True(Find("_MSG_UsoMovement").activeSelf);
		Assert.True(Anim.GetBool("Finish"));
		Assert.True(Posted("play_sx_player_stand_up"));

		// The getting-up clip gives physics back, and the Locomotion machine gives play back.
		P.SendMessage("_eventGetUpFromBed");
		// Entering Locomotion.Idle with Finish reset is what gives play back.
		Anim.SetState(0, "Locomotion.Idle", null, 0f, 1f, "Finish");
		Assert.False(P.PStates.IsSitted);
		Assert.False(P.PComponents.RigidBody.isKinematic);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.True(Find("_MSG_UsoInteract").activeSelf);
		NoErrors();
	}

	[Fact]
	public void ASavedGameStartsStandingWithTheSavedChargeAndUpdateHandsInputToThePlayer()
	{
		// A saved charge of 0.6 is loaded as the flashlight's energy.
		PlayWithTools(0.6f);
		Assert.False(P.PStates.IsSitted);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.True(P.PFlashLight.FLightGO.activeSelf);
		Assert.Equal(0.6f, P.PFlashLight.CurrentEnergy);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, P.PComponents.RigidBody.constraints);
		Assert.Same(Welmerio_PlayerCamera.Instance, P.PComponents.Camera);

		// One step of a held Run sets running; release clears it within two steps.
		Rewired.ReInput.Hold("Run");
		StandIn.Step();
		Assert.True(P.PStates.IsRunning);
		Rewired.ReInput.Release("Run");
		StandIn.Step(2);
		Assert.False(P.PStates.IsRunning);
		NoErrors();
	}

	[Fact]
	public void TheMoveAxesWalkRunAndTurnThePlayerAndStairsHalveTheSpeed()
	{
		PlayWithTools(1f, Welmerio_SystemStates.Scenes.F_Forest);
		StandIn.Wait(0.5f);
		// At rest a drag of 80 holds the body; once it moves, the drag drops to 0.
		Assert.Equal(80f, P.PComponents.RigidBody.drag);

		Rewired.ReInput.SetAxis("Move Vertical", 1f);
		StandIn.Wait(1f);
		Assert.True(P.PStates.IsMoving);
		// Walking gives a Forward of 0.5 and running gives 1, compared to two decimals.
		Assert.Equal(0.5f, Anim.GetFloat("Forward"), 2);
		Assert.Equal(0f, P.PComponents.RigidBody.drag);

		Rewired.ReInput.Hold("Run");
		StandIn.Wait(2f);
		Assert.Equal(1f, Anim.GetFloat("Forward"), 2);
		Assert.Equal((int)Welmerio_PlayerCamera.Style_Type.CAMERA_RUNNING, P.PComponents.Camera.Style);
		// Running pulls the body down harder, and the floor holds it.
		Assert.Equal(0f, P.transform.position.y, 2);
		Assert.True(P.PStates.IsGrounded);

		// A stair trigger meets the player's capsule: running is slowed to a walk.
		Welmerio_PlayerStairDetect stairs = new GameObject("Stairs").AddComponent<Welmerio_PlayerStairDetect>();
		stairs.SendMessage("OnTriggerEnter", P.PComponents.Collider);
		StandIn.Wait(1f);
		// Inside the stairs Forward falls back to 0.5 while Run is still held, and it returns to 1
		// on exit.
		Assert.Equal(0.5f, Anim.GetFloat("Forward"), 2);
		stairs.SendMessage("OnTriggerExit", P.PComponents.Collider);
		StandIn.Wait(1f);
		Assert.Equal(1f, Anim.GetFloat("Forward"), 2);
		Rewired.ReInput.Release("Run");

		// Sideways input turns the body toward the move direction.
		Rewired.ReInput.SetAxis("Move Vertical", 0f);
		Rewired.ReInput.SetAxis("Move Horizontal", 1f);
		StandIn.Wait(0.2f);
		// With only the sideways axis, Direction turns positive and the yaw passes 30 degrees
		// within 0.2 seconds.
		Assert.True(Anim.GetFloat("Direction") > 0.1f);
		Assert.True(P.transform.eulerAngles.y > 30f);
		NoErrors();
	}

	[Fact]
	public void TheCameraOrbitsByTheSettingsSensitivityAndInversion()
	{
		PlayWithTools();
		float sensitivity = Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraXSensitivity;
		Welmerio_PlayerCamera camera = P.PComponents.Camera;
		Rewired.ReInput.SetAxis("Camera Horizontal", 1f);
		StandIn.Step(10);
		// Worked: ten fixed steps at axis 1 move CameraX by -10 × sensitivity × 1.8 ×
		// fixedDeltaTime, and the camera's yaw is the negative of CameraX.
		Assert.Equal(-10 * sensitivity * 1.8f * Time.fixedDeltaTime, camera.CameraX, 3);
		Assert.Equal(Quaternion.Euler(0f, -camera.CameraX, 0f).eulerAngles.y, camera.TCamera.eulerAngles.y, 1);

		Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraX = true;
		// After inversion, twenty more steps: the first ten undo the earlier turn and the next ten
		// reach the same figure with its sign flipped.
		StandIn.Step(20);
		Assert.Equal(10 * sensitivity * 1.8f * Time.fixedDeltaTime, camera.CameraX, 3);
		NoErrors();
	}

	[Fact]
	public void TheFlashlightComesOutLightsDrainsIntoTheProfileAndGoesBack()
	{
		PlayWithTools(0.5f);
		LightOn();
		Assert.True(P.PStates.IsUsingFlashLight);
		Assert.True(P.PFlashLight.FLight.enabled);
		Assert.Equal(0, Anim.GetInteger("ActionUpperBodyId"));
		Assert.Equal(1, Anim.GetInteger("UsingFlashlightAmulet"));
		Assert.True(Posted("play_sx_player_flashlight_on"));
		Assert.Equal((int)Welmerio_PlayerCamera.Style_Type.FLASHLIGHT, P.PComponents.Camera.Style);

		StandIn.Wait(5f);
		// Worked: five seconds take the charge from 0.5 to 0.45, a drain of 0.01 per second, and
		// the profile's stored charge follows it.
		Assert.Equal(0.45f, P.PFlashLight.CurrentEnergy, 2);
		Assert.Equal(P.PFlashLight.CurrentEnergy, Current.FlahsLightCurrentEnergy);
		// The HUD shows the charge and the glyphs while the light is out.
		Welmerio_PlayerHud hud = Object.FindObjectOfType<Welmerio_PlayerHud>();
		Assert.Equal(1f, hud.Group.alpha);
		Assert.Equal(P.PFlashLight.CurrentEnergy, hud.FlashLightPower.fillAmount);
		// With the amulet's glyph at full power, its circle is shown full.
		Assert.Equal(1f, hud.PowerCircle.fillAmount);
		Assert.True(hud.PowerCircle.enabled);

		// The press starts the storing clip; the light goes off on the clip's two events, and
		// after that the charge holds steady.
		Rewired.ReInput.Press("FlashLight");
		StandIn.Step(2);
		Assert.False(P.PStates.IsUsingFlashLight);
		Assert.Equal(1, Anim.GetInteger("ActionUpperBodyId"));
		P.SendMessage("_eventStoreFlashLight", 1);
		P.SendMessage("_eventStoreFlashLight", 2);
		Assert.False(P.PFlashLight.FLight.enabled);
		Assert.True(Posted("play_sx_player_flashlight_off"));
		float energy = P.PFlashLight.CurrentEnergy;
		StandIn.Wait(1f);
		Assert.Equal(energy, P.PFlashLight.CurrentEnergy);
		NoErrors();
	}

	// A pool of blood the Blood glyph drains, on the Default layer in front of the player.
	static Welmerio_MisticBlood Blood(Vector3 position)
	{
		// Built like a scene object: a 3 by 3 collider, vertex and emission updates and item
		// collecting switched off, and Blanks.Fill filling the rest. GlyphId 1 with type Blood is
		// recorded in the profile as "1Blood".
		return StandIn.Build(() =>
		{
			GameObject go = Host.Obj("BathBlood");
			go.transform.position = position;
			go.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 0.5f);
			Welmerio_MisticBlood blood = go.AddComponent<Welmerio_MisticBlood>();
			blood.Type = Glyphs.Blood;
			blood.GlyphId = 1;
			blood.UpdateVertices = false;
			blood.UpdateEmission = false;
			blood.CollectItem = false;
			return Blanks.Fill(blood);
		});
	}

	[Fact]
	public void HoldingTheAmuletWithTheLightOnDrainsTheGlyphIntoAMisticObjectAndUnlocksIt()
	{
		PlayWithTools();
		// Four units ahead at a height of 1, where the flashlight's beam reaches.
		Welmerio_MisticBlood blood = Blood(new Vector3(0f, 1f, 4f));
		LightOn();
		StandIn.Wait(0.5f);
		Rewired.ReInput.Hold("Amulet");
		StandIn.Step(3);
		Assert.True(P.PStates.IsUsingAmulet);
		Assert.True(P.PAmulet.AmuletGO.activeSelf);
		Assert.Equal(2, Anim.GetInteger("UsingFlashlightAmulet"));
		Assert.Equal((int)Welmerio_PlayerCamera.Style_Type.AMULET, P.PComponents.Camera.Style);
		Assert.True(Posted("play_sx_player_flashlight_reveal_mode"));

		// After 0.3 seconds the selected glyph is Blood and consuming; one second later the pool
		// is unlocked and the glyph is restoring.
		StandIn.Wait(0.3f);
		Welmerio_PlayerAmulet.Glyph glyph = P.PAmulet.Glyphs[P.PAmulet.SelectedGlyphIndex];
		Assert.Equal(Glyphs.Blood, glyph.GlyphType);
		Assert.True(blood.IsReceivingPower);
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.Consuming, glyph.PowerState);
		Assert.True(Posted("play_sx_int_symbol_react"));

		StandIn.Wait(1f);
		Assert.True(blood.IsUnlocked);
		Assert.True(Profile.MistcElementLocked("1Blood"));
		Assert.True(Posted("play_sx_int_glyph_activate_shatter"));
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.Restoring, glyph.PowerState);
		Assert.True(P.PStates.IsAmuletCharging);

		// Let go: the amulet goes down and the glyph cools down back to full power.
		Rewired.ReInput.Release("Amulet");
		// 2.5 seconds after release, the glyph is idle again with its power back at 1.
		StandIn.Wait(2.5f);
		Assert.False(P.PStates.IsUsingAmulet);
		Assert.False(P.PAmulet.AmuletGO.activeSelf);
		Assert.Equal(Welmerio_PlayerAmulet.PowerStates.Idle, glyph.PowerState);
		Assert.Equal(1f, glyph.GlyphPower);
		NoErrors();
	}

	[Fact]
	public void TheAmuletsBeamRevealsAHiddenImageUntilItIsLowered()
	{
		PlayWithTools();
		// The image stands five units ahead at a height of 1.2 with a mesh renderer. Its alpha is
		// 1 while beamed and 0 after release, and the profile records the visit under its instance
		// id.
		Welmerio_HiddenImage image = StandIn.Build(() =>
		{
			GameObject go = Host.Obj("HiddenWriting");
			go.transform.position = new Vector3(0f, 1.2f, 5f);
			go.AddComponent<MeshRenderer>();
			return go.AddComponent<Welmerio_HiddenImage>();
		});
		LightOn();
		StandIn.Wait(0.5f);
		Assert.False(image.IsVisible);
		Rewired.ReInput.Hold("Amulet");
		StandIn.Wait(1f);
		Assert.True(image.IsVisible);
		Assert.Equal(1f, image.GetComponent<Renderer>().material.color.a);
		Assert.True(Posted("play_sx_int_text_reveal"));
		Assert.True(Profile.VisualizedHiddenImage(image.gameObject.GetInstanceID()));

		Rewired.ReInput.Release("Amulet");
		StandIn.Wait(0.5f);
		Assert.False(image.IsVisible);
		Assert.Equal(0f, image.GetComponent<Renderer>().material.color.a);
		NoErrors();
	}

	[Fact]
	public void NextAndPrevSymbolCycleTheOwnedGlyphs()
	{
		PlayWithTools();
		Profile.UnlockGlyph(Glyphs.Light);
		Profile.UnlockGlyph(Glyphs.Moon);
		// Owned here: Blood, Light and Moon, starting from Blood; NextSymbol moves from Blood to
		// Moon.
		P.PAmulet.ChangeGlyph(Glyphs.Blood);
		Rewired.ReInput.SetAxis("NextSymbol", 1f);
		StandIn.Step(2);
		Rewired.ReInput.SetAxis("NextSymbol", 0f);
		Assert.Equal(Glyphs.Moon, P.PAmulet.GetSelectedGlyphId());
		// The profile keeps the selected glyph as the enum's integer value.
		Assert.Equal((int)Glyphs.Moon, Current.SelectedGlyph);
		Assert.True(Posted("play_sx_ui_glyph_quickswap"));

		// A held axis changes one glyph, then waits before the next.
		StandIn.Wait(0.3f);
		Rewired.ReInput.SetAxis("PrevSymbol", -1f);
		StandIn.Step(4);
		// Holding PrevSymbol from Moon reaches Blood at once, Light after one repeat wait, and it
		// stays on Light after another.
		Assert.Equal(Glyphs.Blood, P.PAmulet.GetSelectedGlyphId());
		StandIn.Wait(0.3f);
		Assert.Equal(Glyphs.Light, P.PAmulet.GetSelectedGlyphId());
		StandIn.Wait(0.3f);
		Assert.Equal(Glyphs.Light, P.PAmulet.GetSelectedGlyphId());
		NoErrors();
	}

	[Fact]
	public void SymbolOpensTheGlyphWheelWhereAClickedGlyphIsChosen()
	{
		PlayWithTools();
		Profile.UnlockGlyph(Glyphs.Light);
		Rewired.ReInput.Press("Symbol");
		StandIn.Step(2);
		Assert.True(P.PStates.IsSelectingGlyph);
		Assert.Equal(Welmerio_SystemStates.GameState.Glyphs, State);
		Assert.Equal(4, Anim.GetInteger("ActionId"));
		Assert.True(Anim.GetBool("Action"));

		// The two wheel events bring the amulet out; half a second later the wheel takes control.
		P.SendMessage("_eventGlyphSelection", 0);
		P.SendMessage("_eventGlyphSelection", 1);
		Assert.True(P.PAmulet.AmuletGO.activeSelf);
		Assert.True(Posted("play_sx_ui_glyphwheel_open"));
		StandIn.Wait(0.5f);
		Welmerio.IGUI.Welmerio_Symbols wheel = Welmerio.IGUI.Welmerio_Symbols.Instance;
		Assert.True(wheel.CanControll);
		// Only owned glyphs show on the wheel.
		Assert.True(Find("SymbolLight").GetComponent<UnityEngine.UI.Image>().enabled);
		Assert.False(Find("SymbolMoon").GetComponent<UnityEngine.UI.Image>().enabled);

		// Clicking a glyph picks it and closes the wheel; 0.6 seconds later play resumes and the
		// amulet is put away.
		Click("SymbolLight");
		Assert.Equal(Glyphs.Light, P.PAmulet.GetSelectedGlyphId());
		Assert.True(Posted("play_sx_ui_glyphwheel_close"));
		StandIn.Wait(0.6f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(P.PStates.IsSelectingGlyph);
		Assert.True(Anim.GetBool("Finish"));
		Assert.False(P.PAmulet.AmuletGO.activeSelf);
		NoErrors();
	}

	[Fact]
	public void HealUsesAHealthStringToRefillToTheSlotsTotalWhileTheHudShowsIt()
	{
		PlayWithTools();
		// A new game holds three health strings.
		Current.CurrentHealth = 60f;
		Welmerio_PlayerHud hud = Object.FindObjectOfType<Welmerio_PlayerHud>();
		// With 60 health and no heal yet, the HUD stays hidden.
		StandIn.Step(2);
		Assert.Equal(0f, hud.Group.alpha);

		Rewired.ReInput.Press("Heal");
		StandIn.Step(2);
		Assert.True(P.PStates.IsHealing);
		Assert.True(Posted("play_sx_player_health_recover"));
		// The string is spent on the press, so two are left while healing goes on.
		Assert.Equal(2, Profile.GetObjectCount(Welmerio_Object.Id.HealthString));
		StandIn.Wait(1f);
		Assert.Equal(1f, hud.Group.alpha);
		Assert.Equal("2", hud.StringsCounter.text);
		// Four slots of 50 make the 200 total; partway through, the first bar is full and the
		// fourth is not, and three seconds in both are full.
		Assert.Equal(1f, hud.HealthBars[0].fillAmount);
		Assert.True(hud.HealthBars[3].fillAmount < 1f);

		StandIn.Wait(2f);
		Assert.False(P.PStates.IsHealing);
		Assert.Equal(200f, Current.CurrentHealth);
		Assert.Equal(1f, hud.HealthBars[3].fillAmount);
		// The HUD stays three seconds after the healing, then fades out.
		StandIn.Wait(3.5f);
		Assert.Equal(0f, hud.Group.alpha);
		NoErrors();
	}

	[Fact]
	public void ClosingTheCompletedOrbsMessageAddsAFullHealthSlot()
	{
		PlayWithTools();
		Profile.CollectObject(Welmerio_Object.Id.OrbHalf1);
		Profile.CollectObject(Welmerio_Object.Id.OrbHalf2);
		// All three halves are held, so accepting the completed orb's message adds a slot: 4
		// becomes 5, the parts are cleared, and health refills to 250, five times 50.
		Profile.CollectObject(Welmerio_Object.Id.OrbHalf3);
		Welmerio.IGUI.Welmerio_Message.Instance.ShowMessage("Moon orb", null, true, Welmerio_Object.Id.CompletedOrb);
		StandIn.Wait(0.5f);
		Rewired.ReInput.Press("UI-ACCEPT");
		StandIn.Wait(1.5f);
		Assert.Equal(5, Current.HealthSlots);
		Assert.False(Profile.HasAllOrbParts());
		StandIn.Wait(1.5f);
		Assert.Equal(250f, Current.CurrentHealth);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void ADamageTriggerHurtsThePlayerAndAtZeroHealthHeDiesAndTheGameOverMenuFollows()
	{
		PlayWithTools();
		Welmerio_TriggerDamage spikes = new GameObject("Spikes").AddComponent<Welmerio_TriggerDamage>();
		spikes.SendMessage("OnTriggerEnter", P.PComponents.Collider);
		Assert.True(P.PStates.IsRecivingDamage);
		// The trigger hits with damage id 2 and takes 10, from 200 to 190.
		Assert.Equal(2, Anim.GetInteger("DamageId"));
		Assert.True(Anim.GetBool("Damage"));
		Assert.True(Posted("play_sx_player_takedamage"));
		Assert.True(Posted("play_sx_player_generic_dealdamage"));
		StandIn.Wait(0.5f);
		Assert.Equal(190f, Current.CurrentHealth);

		// The hit's clip plays, then Locomotion gives control back.
		Anim.SetTransition(0, true, "Hit", "Damage");
		StandIn.Step();
		Anim.SetState(0, "Locomotion.Idle", null, 0f, 1f, "Damage");
		StandIn.Step();
		Assert.False(P.PStates.IsRecivingDamage);

		// Three seconds later the trigger hurts again; with little health left that kills.
		Current.CurrentHealth = 8f;
		StandIn.Wait(3f);
		spikes.SendMessage("OnTriggerStay", P.PComponents.Collider);
		StandIn.Wait(0.5f);
		// Another hit with 8 health left ends at 0, not below, and it counts one death.
		Assert.Equal(0f, Current.CurrentHealth);
		Assert.True(P.PStates.IsDead);
		Assert.Equal(Welmerio_SystemStates.GameState.Dying, State);
		Assert.Equal(1, Current.TotalDeath);
		Assert.True(Anim.GetBool("Die"));
		Assert.True(Posted("play_vx_alex_wild_death"));
		Assert.True(Achieved("PLAYER_DEATH"));
		// The Dying state lasts past six seconds, and the game over menu follows by seven.
		StandIn.Wait(6f);
		Assert.Equal(Welmerio_SystemStates.GameState.Dying, State);
		StandIn.Wait(1f);
		Assert.Equal(Welmerio_SystemStates.GameState.GameOverMenu, State);
		NoErrors();
	}

	/// <summary>
	/// Counts how many times an event name was posted, so repeated steps can be told from one.
	/// </summary>
	static int Count(string eventName)
	{
		return AkSoundEngine.Posted.Count(e => e.EventName == eventName);
	}

	[Fact]
	public void AFootOnTheFloorSetsItsMaterialAndPostsWalkAndRunSteps()
	{
		PlayWithTools();
		Collider floor = GameObject.Find("Floor").GetComponent<Collider>();
		floor.gameObject.tag = "Wood";
		GameObject left = Find("LeftFoot");
		GameObject right = Find("RightFoot");
		// The animator's root motion carries the walking body.
		Rewired.ReInput.SetAxis("Move Vertical", 1f);
		// A velocity of 1.2 makes the body count as moving when the foot strikes.
		P.PComponents.RigidBody.velocity = new Vector3(0f, 0f, 1.2f);
		StandIn.Step();
		left.SendMessage("OnTriggerEnter", floor);
		// The floor's Wood tag sets the foot's material switch to "wood".
		Assert.Equal("wood", AkSoundEngine.GetSwitch("fs_material", left));
		Assert.Equal(1, Count("play_sx_player_fs_walk"));
		// The same foot strikes again too soon: one step only.
		left.SendMessage("OnTriggerEnter", floor);
		Assert.Equal(1, Count("play_sx_player_fs_walk"));

		Rewired.ReInput.Hold("Run");
		// The 0.4-second wait lets the repeat pause pass, so the running strike counts as a step.
		StandIn.Wait(0.4f);
		left.SendMessage("OnTriggerEnter", floor);
		Assert.Equal(1, Count("play_sx_player_fs_run"));

		// High grass adds its rustle while the player is inside it.
		Welmerio_FootstepArea grass = new GameObject("HighGrass").AddComponent<Welmerio_FootstepArea>();
		grass.Type = Welmerio_FootstepArea.AreaType.Grass;
		grass.SendMessage("OnTriggerEnter", P.PComponents.Collider);
		floor.gameObject.tag = "Grass";
		// The floor is retagged Grass, so the right foot's switch becomes "grass", and being
		// inside the area adds the rustle.
		right.SendMessage("OnTriggerEnter", floor);
		Assert.Equal("grass", AkSoundEngine.GetSwitch("fs_material", right));
		Assert.True(Posted("play_sx_env_highgrass_rustle"));
		grass.SendMessage("OnTriggerExit", P.PComponents.Collider);
		Assert.False(P.PStates.IsInsideGrassArea);
		NoErrors();
	}

	[Fact]
	public void TheAnimatorsTaggedStatesSetTheGameStateAndLocomotionGivesPlayBack()
	{
		PlayWithTools();
		// The state tagged Action sets the Action game state; the Cutscenes state sets Cutscene
		// without a tag.
		Anim.SetState(0, "Actions.OpenDoor", "Action");
		Assert.Equal(Welmerio_SystemStates.GameState.Action, State);
		Anim.SetState(0, "Locomotion.Idle", null);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Anim.SetState(0, "Cutscenes.GetAmulet", null);
		Assert.Equal(Welmerio_SystemStates.GameState.Cutscene, State);
		// Finish is raised before going back to Locomotion and is cleared again once Idle is
		// entered.
		Anim.SetTrigger("Finish");
		Anim.SetState(0, "Locomotion.Idle", null);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(Anim.GetBool("Finish"));

		// Entering Locomotion leaves other states, such as a menu, as they are.
		Anim.SetState(0, "Walk", null);
		Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Inventory);
		Anim.SetState(0, "Locomotion.Idle", null);
		Assert.Equal(Welmerio_SystemStates.GameState.Inventory, State);
		NoErrors();
	}
}
