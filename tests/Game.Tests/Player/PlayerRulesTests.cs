/*
 * Drives the player through whole scenes with scripted input and checks the rules it keeps: where
 * a visit starts, idle and breathing sounds, run limits, freezing outside play, and the camera's
 * pitch, viewpoints, shake, exposure, free flight and blur. Each test boots through the base
 * class's Play or PlayWithTools, then feeds Rewired input or sets the game state. It advances time
 * with StandIn.Step for frames or StandIn.Wait for seconds, and asserts on the player singleton,
 * its animator, posted sound events and the camera. Every test ends with NoErrors.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityStandardAssets.ImageEffects;
using Welmerio.Interaction;
using Welmerio.Player;
using Welmerio.System;
using Xunit;

// The rules the player's assembly, input, movement and camera rest on.
public class PlayerRulesTests : PlayerTest
{
	// Only the first visit to the house, with no save and no amulet, starts in bed.
	[Theory]
	[InlineData(Welmerio_SystemStates.Scenes.D_House, 0, false, true)]
	[InlineData(Welmerio_SystemStates.Scenes.D_House, 1, false, false)]
	[InlineData(Welmerio_SystemStates.Scenes.D_House, 0, true, false)]
	[InlineData(Welmerio_SystemStates.Scenes.E_Backyard, 0, false, false)]
	public void OnlyTheFirstVisitToTheHouseStartsInBed(Welmerio_SystemStates.Scenes scene, int saves, bool amulet, bool sitted)
	{
		// Row by row, only the first row lands in bed; the second adds a save, the third the
		// amulet, the fourth changes scene, and each of those stays standing in Playing instead of
		// Cutscene.
		Play(scene, p =>
		{
			p.CurrentProfile.TotalSaves = saves;
			if (amulet)
				p.CollectObject(Welmerio_Object.Id.OldGodsAmulet);
		});
		Assert.Equal(sitted, P.PStates.IsSitted);
		Assert.Equal(sitted ? Welmerio_SystemStates.GameState.Cutscene : Welmerio_SystemStates.GameState.Playing, State);
		NoErrors();
	}

	[Fact]
	public void ANewPlayerReplacesTheOldOne()
	{
		Welmerio_PlayerControl first = PlayWithTools();
		// A second player is built while the first still runs; two frames later the Instance
		// singleton points at the new one.
		Welmerio_PlayerControl second = StandIn.Build(() => Host.Player(new Vector3(3f, 0f, 0f)));
		StandIn.Step(2);
		Assert.Same(second, P);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the first
		// player was destroyed, not just dropped from the singleton.
		Assert.True(first == null);
		NoErrors();
	}

	[Fact]
	public void SixtyIdleSecondsPlayTheIdleMusicAndAnyInputStopsIt()
	{
		PlayWithTools();
		// The two waits bracket the idle threshold: nothing has been posted after 56 s, while the
		// music and the sigh have been posted by 59 s with no input.
		StandIn.Wait(56f);
		Assert.False(Posted("play_mx_universal_sti_player_afk_a"));
		StandIn.Wait(3f);
		Assert.True(Posted("play_mx_universal_sti_player_afk_a"));
		Assert.True(Posted("play_vx_alex_wild_sigh"));
		// A single Interact press is the input here, and three frames are enough for the stop
		// event.
		Rewired.ReInput.Press("Interact");
		StandIn.Step(3);
		Assert.True(Posted("stop_mx_universal_sti_player_afk_a"));
		NoErrors();
	}

	[Fact]
	public void EightSecondsOfRunningStartTheBreathingAndStoppingEndsIt()
	{
		PlayWithTools();
		Rewired.ReInput.SetAxis("Move Vertical", 1f);
		Rewired.ReInput.Hold("Run");
		// 7.9 s of running and then 0.2 s more brackets the 8 s mark, so the breathing event is
		// checked on both sides of it.
		StandIn.Wait(7.9f);
		Assert.False(Posted("play_vx_alex_wild_medium_breathing"));
		StandIn.Wait(0.2f);
		Assert.True(Posted("play_vx_alex_wild_medium_breathing"));
		// The forward axis stays at 1, so the stop event comes from releasing Run, not from
		// standing still.
		Rewired.ReInput.Release("Run");
		StandIn.Step(2);
		Assert.True(Posted("stop_vx_alex_wild_medium_breathing"));
		NoErrors();
	}

	// The houses only let the player jog.
	[Theory]
	[InlineData(Welmerio_SystemStates.Scenes.E_Backyard, true)]
	[InlineData(Welmerio_SystemStates.Scenes.D_House, false)]
	public void TheHousesOnlyLetThePlayerJog(Welmerio_SystemStates.Scenes scene, bool canRun)
	{
		PlayWithTools(1f, scene);
		Rewired.ReInput.SetAxis("Move Vertical", 1f);
		Rewired.ReInput.Hold("Run");
		StandIn.Wait(0.5f);
		// Run is held in both scenes and IsRunning is true in both; only CanRun differs, false in
		// the house, while CanJog stays true in both.
		Assert.True(P.PStates.IsRunning);
		Assert.Equal(canRun, P.PStates.CanRun);
		Assert.True(P.PStates.CanJog);
		NoErrors();
	}

	[Fact]
	public void NoMovementIsTakenOutsidePlayAndThePauseMenuFreezesTheAnimator()
	{
		PlayWithTools();
		Rewired.ReInput.SetAxis("Move Vertical", 1f);
		StandIn.Wait(0.5f);
		// The forward axis is still held, so the zero Forward and IsMoving below come from the
		// pause state, not from the input stopping.
		Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.PauseMenu);
		StandIn.Step(2);
		Assert.Equal(0f, Anim.speed);
		Assert.Equal(0f, Anim.GetFloat("Forward"));
		Assert.False(P.PStates.IsMoving);
		Welmerio_SystemStates.Instance.SetPlayingState();
		StandIn.Step(2);
		// Back in play, the same held axis moves the player again with no new input.
		Assert.Equal(1f, Anim.speed);
		Assert.True(P.PStates.IsMoving);
		NoErrors();
	}

	[Fact]
	public void TheCameraPitchStopsAtItsLimits()
	{
		PlayWithTools();
		Welmerio_PlayerCamera camera = P.PComponents.Camera;
		// With sensitivity 10, waits of 3.5 s and 7 s let the pitch reach each limit, so the exact
		// equalities check clamping; a negative vertical axis drives toward the max limit and a
		// positive one toward the min.
		Profile.CurrentProfileCfg.CameraYSensitivity = 10f;
		Rewired.ReInput.SetAxis("Camera Vertical", -1f);
		StandIn.Wait(3.5f);
		Assert.Equal(camera.GetMaxVerticalLimit(), camera.CameraY);
		Rewired.ReInput.SetAxis("Camera Vertical", 1f);
		StandIn.Wait(7f);
		Assert.Equal(camera.GetMinVerticalLimit(), camera.CameraY);
		NoErrors();
	}

	[Fact]
	public void AFixedViewpointIsRefusedInPlayAndTakenInAPuzzleUntilPlayComesBack()
	{
		PlayWithTools();
		Welmerio_PlayerCamera camera = P.PComponents.Camera;
		Transform view = new GameObject("PuzzleView").transform;
		view.position = new Vector3(5f, 2f, 5f);
		view.rotation = Quaternion.Euler(30f, 90f, 0f);
		// In Playing the request is refused, so two frames later the camera is still away from the
		// viewpoint.
		camera.GoToPosition(view);
		StandIn.Step(2);
		Assert.NotEqual(view.position, camera.TCamera.position);

		Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Puzzle);
		camera.GoToPosition(view);
		StandIn.Step(2);
		// In Puzzle the untimed call puts the camera exactly at the viewpoint's position and
		// rotation within two frames.
		Assert.Equal(view.position, camera.TCamera.position);
		Assert.Equal(view.rotation.eulerAngles, camera.TCamera.rotation.eulerAngles);

		// A timed viewpoint glides there, holds it, then gives play back.
		view.position = new Vector3(-5f, 2f, 5f);
		// With 2 as the time, one frame in the camera is repositioning and not yet there; after 2
		// s it is on the spot with the state still Puzzle, and by 4 s play is back and
		// repositioning has ended.
		camera.GoToPosition(view, 2f);
		StandIn.Step();
		Assert.True(camera.IsRepositioning);
		Assert.NotEqual(view.position, camera.TCamera.position);
		StandIn.Wait(2f);
		Assert.Equal(view.position, camera.TCamera.position);
		Assert.Equal(Welmerio_SystemStates.GameState.Puzzle, State);
		StandIn.Wait(2f);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.False(camera.IsRepositioning);
		NoErrors();
	}

	[Fact]
	public void AShakeMovesTheViewAwayFromItsRestAndFades()
	{
		PlayWithTools();
		Welmerio_PlayerCamera camera = P.PComponents.Camera;
		Quaternion rest = camera.TCamera.rotation;
		// Shaking with 4 and 1, three frames in the view is turned more than 0.1 degree from rest;
		// by 1.1 s it is back to rest to three decimal places.
		camera.ShakeCamera(4f, 1f);
		StandIn.Step(3);
		Assert.True(Quaternion.Angle(rest, camera.TCamera.rotation) > 0.1f);
		StandIn.Wait(1.1f);
		Assert.Equal(0f, Quaternion.Angle(rest, camera.TCamera.rotation), 3);
		NoErrors();
	}

	/// <summary>
	/// Callback target for SetExposure: Done is private and is reached only by the name passed as a
	/// string, and Calls counts how many times it ran.
	/// </summary>
	class Caller : MonoBehaviour
	{
		public int Calls;

		void Done()
		{
			Calls++;
		}
	}

	[Fact]
	public void TheExposureFadesUpAndCallsBackThenTheBrightnessComesBack()
	{
		PlayWithTools();
		Welmerio_PlayerCamera camera = P.PComponents.Camera;
		PostProcessingProfile profile = camera.GetComponent<PostProcessingBehaviour>().profile;
		Caller caller = new GameObject("Caller").AddComponent<Caller>();
		float brightness = profile.colorGrading.settings.basic.postExposure;
		// Aiming 4 above the current exposure, one frame in it sits halfway at 2 above with no
		// callback yet; by 0.3 s it reaches the target and Done has run exactly once.
		camera.SetExposure(brightness + 4f, caller, "Done");
		StandIn.Step();
		Assert.Equal(brightness + 2f, profile.colorGrading.settings.basic.postExposure);
		Assert.Equal(0, caller.Calls);
		StandIn.Wait(0.3f);
		Assert.Equal(brightness + 4f, profile.colorGrading.settings.basic.postExposure);
		Assert.Equal(1, caller.Calls);
		// RestoreExposure takes effect with no frame stepped, setting the profile config's
		// Brightness back on the color grading.
		camera.RestoreExposure();
		Assert.Equal(Profile.CurrentProfileCfg.Brightness, profile.colorGrading.settings.basic.postExposure);
		NoErrors();
	}

	[Fact]
	public void TheFreeCameraFliesWithTheMoveAxesWhileThePlayerStands()
	{
		PlayWithTools();
		Welmerio_PlayerCamera camera = P.PComponents.Camera;
		// The console's command.
		camera.FreeCameraEnabled = true;
		Vector3 start = camera.TCamera.position;
		Rewired.ReInput.SetAxis("Move Vertical", 1f);
		StandIn.Wait(1f);
		// A move axis of 1 for 1 s flies the camera 10 units, compared to the nearest whole unit,
		// while the player takes none of that input: not moving and Forward at 0.
		Assert.Equal(10f, Vector3.Distance(start, camera.TCamera.position), 0);
		Assert.False(P.PStates.IsMoving);
		Assert.Equal(0f, Anim.GetFloat("Forward"));
		NoErrors();
	}

	[Fact]
	public void MenusBlurTheViewAndPlayClearsIt()
	{
		PlayWithTools();
		Blur blur = P.PComponents.Camera.GetComponent<Blur>();
		// Inventory serves as the menu state: after 0.5 s the Blur component is on with 10
		// iterations, and 0.5 s after play returns it is off.
		Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Inventory);
		StandIn.Wait(0.5f);
		Assert.True(blur.enabled);
		Assert.Equal(10, blur.iterations);
		Welmerio_SystemStates.Instance.SetPlayingState();
		StandIn.Wait(0.5f);
		Assert.False(blur.enabled);
		NoErrors();
	}
}
