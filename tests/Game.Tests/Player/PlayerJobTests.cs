using System.Linq;
using UnityEngine;
using Welmerio.Interaction;
using Welmerio.Player;
using Welmerio.System;
using Xunit;

// The player's jobs, each driven as the engine drives it: Rewired actions, animation events and trigger messages.
public class PlayerJobTests : PlayerTest
{
	[Fact]
	public void TheHouseOfANewGameSeatsThePlayerInBedAndAMoveAxisGetsHimUpAfterTheWait()
	{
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
		Rewired.ReInput.SetAxis("Move Vertical", 1f);
		StandIn.Wait(1f);
		Assert.False(Anim.GetBool("Finish"));
		StandIn.Wait(1.2f);
		Assert.True(Find("_MSG_UsoMovement").activeSelf);
		Assert.True(Anim.GetBool("Finish"));
		Assert.True(Posted("play_sx_player_stand_up"));

		// The getting-up clip gives physics back, and the Locomotion machine gives play back.
		P.SendMessage("_eventGetUpFromBed");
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
		PlayWithTools(0.6f);
		Assert.False(P.PStates.IsSitted);
		Assert.Equal(Welmerio_SystemStates.GameState.Playing, State);
		Assert.True(P.PFlashLight.FLightGO.activeSelf);
		Assert.Equal(0.6f, P.PFlashLight.CurrentEnergy);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, P.PComponents.RigidBody.constraints);
		Assert.Same(Welmerio_PlayerCamera.Instance, P.PComponents.Camera);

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
		PlayWithTools();
		StandIn.Wait(0.5f);
		Assert.Equal(80f, P.PComponents.RigidBody.drag);

		Rewired.ReInput.SetAxis("Move Vertical", 1f);
		StandIn.Wait(1f);
		Assert.True(P.PStates.IsMoving);
		Assert.Equal(0.5f, Anim.GetFloat("Forward"), 2);
		Assert.Equal(0f, P.PComponents.RigidBody.drag);

		Rewired.ReInput.Hold("Run");
		StandIn.Wait(1f);
		Assert.Equal(1f, Anim.GetFloat("Forward"), 2);
		Assert.Equal((int)Welmerio_PlayerCamera.Style_Type.CAMERA_RUNNING, P.PComponents.Camera.Style);

		// A stair trigger meets the player's capsule: running is slowed to a walk.
		Welmerio_PlayerStairDetect stairs = new GameObject("Stairs").AddComponent<Welmerio_PlayerStairDetect>();
		stairs.SendMessage("OnTriggerEnter", P.PComponents.Collider);
		StandIn.Wait(1f);
		Assert.Equal(0.5f, Anim.GetFloat("Forward"), 2);
		stairs.SendMessage("OnTriggerExit", P.PComponents.Collider);
		StandIn.Wait(1f);
		Assert.Equal(1f, Anim.GetFloat("Forward"), 2);
		Rewired.ReInput.Release("Run");

		// Sideways input turns the body toward the move direction.
		Rewired.ReInput.SetAxis("Move Vertical", 0f);
		Rewired.ReInput.SetAxis("Move Horizontal", 1f);
		StandIn.Wait(0.2f);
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
		Assert.Equal(-10 * sensitivity * 1.8f * Time.fixedDeltaTime, camera.CameraX, 3);
		Assert.Equal(Quaternion.Euler(0f, -camera.CameraX, 0f).eulerAngles.y, camera.TCamera.eulerAngles.y, 1);

		Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraX = true;
		StandIn.Step(20);
		Assert.Equal(10 * sensitivity * 1.8f * Time.fixedDeltaTime, camera.CameraX, 3);
		NoErrors();
	}
}
