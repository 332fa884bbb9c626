/*
 * A third-person orbit camera follows the player's transform, with an optional fly-through free
 * camera, screen shake, scripted moves to fixed transforms, and post-processing effects for blur,
 * depth of field, chromatic aberration and exposure. Update picks a style index from the player's
 * state flags. FixedUpdate turns the camera axes of input player 0 into the yaw and pitch angles x
 * and y. LateUpdate reads the game state, places the camera from those angles and the current
 * style, pulls it closer when line casts toward the view corners hit the collision layers, then
 * applies shake and effects. All three loops return early until the profile manager, system
 * states, player and Settings.Target exist, and the GoToPosition coroutines only start outside the
 * Playing and Action states, when updateCamera is not driving the transform.
 */
#region Using Directives
using System;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using UnityEngine;
using Welmerio.System;
using UnityEngine.SceneManagement;
// rewired bridge
using Rewired;
using UnityEngine.PostProcessing;
#endregion

namespace Welmerio.Player
{
	/// <summary>
	/// Welmerio Player's Camera Controller.
	/// </summary>
	public class Welmerio_PlayerCamera : MonoBehaviour
	{
#region Variables

#region Enums
		/// <summary>
		/// Camera framings; each value indexes Styles. Style starts at 0 and falls back to following
		/// the player, so that one comes first; new styles go at the end.
		/// </summary>
		public enum Style_Type
		{
			CAMERA_FOLLOW_PLAYER,
			CAMERA_RUNNING,
			FLASHLIGHT,
			FLASHLIGHT_AIM,
			AMULET,
			/// <summary>
			/// Has the highest priority in Update: being seated wins over amulet, flashlight and
			/// running.
			/// </summary>
			SITTED
		}
#endregion

#region Private Variables
		/// <summary>
		/// Current shake strength in degrees of random rotation; shakeCam rescales it each frame as
		/// iniPower times shakeDuration over iniDuration.
		/// </summary>
		float shakePower = 0;
		float shakeDuration = 0;
		float sPercentage = 0;	
		float iniPower = 0;
		float iniDuration = 0;
					
		Welmerio_SystemStates SStates;
		Welmerio_PlayerControl player;
		PostProcessingProfile _profile;
		Transform tCamera;
		Camera cameraObj;
		/// <summary>
		/// Line-cast end points filled by setupRays: four near-plane corners around desiredPosition
		/// and one point just behind it.
		/// </summary>
		readonly Vector3[] rvp = new Vector3[5];
		/// <summary>
		/// Half-width and half-height of the near clip plane, with z holding the near-plane
		/// distance.
		/// </summary>
		Vector3 rvd = Vector3.zero;
		bool _canControl = false;
		bool _canBlur = false;
		bool invertX = false;
		bool invertY = false;
		/// <summary>
		/// Both are reset at the start of every collision pass in updateCamera; nearhit 0 means no
		/// hit yet.
		/// </summary>
		bool obstructed;
		float _dofDist = 0f;
		float _dofFstop = 0f;
		float inputV;
		float inputH;
		/// <summary>
		/// x is the yaw and y the pitch in degrees, summed from input in FixedUpdate; y stays
		/// within VerticalMin..VerticalMax and x within -360..360.
		/// </summary>
		float x = 0.0f;
		float y = 0.0f;
		float nearhit;
		/// <summary>
		/// currentDistance is the distance actually used and eases toward desiredDistance, or drops
		/// to nearhit when something is in the way.
		/// </summary>
		float currentDistance;
		float desiredDistance;
		float blurIterations;
		Quaternion desiredRotation;
		Vector3 currentPosition;
		Vector3 desiredPosition;
		/// <summary>
		/// Smoothed each frame toward finalOffset; its z is 1, so offset times a distance pushes
		/// the camera back along its own view axis.
		/// </summary>
		Vector3 offset;
		Vector3 finalOffset;
		/// <summary>
		/// Point the camera orbits and casts from: the target position raised by TargetHeight and
		/// the style's vertical offset.
		/// </summary>
		Vector3 targetPostion;
		private Rewired.Player rw_Player;
		/// <summary>
		/// One cached yield object reused by every coroutine in this class.
		/// </summary>
		private WaitForEndOfFrame frame = new WaitForEndOfFrame ();
		/// <summary>
		/// True while a waitGoToPositionTime coroutine is running, including its final wait.
		/// </summary>
		private bool isRepositioning;
		private Blur blurEffect;
		#endregion

#region Editor Variables
		[Header ("Manual Rotation")]
		public float ManualRotationTest;
		/// <summary>
		/// Set in Awake; if several instances wake, the last one is kept.
		/// </summary>
		public static Welmerio_PlayerCamera Instance = null;
		public bool DebugCollision = true;
		/// <summary>
		/// Replaced in Awake by a new scene object, so an inspector value does not survive.
		/// </summary>
		public Transform AimTarget;
		/// <summary>
		/// Depth in front of the view center where AimTarget is placed.
		/// </summary>
		public float AimTargetDist = 10f;
		public CameraSettings Settings;
		/// <summary>
		/// Indexed by Style, so it needs an entry for every Style_Type value, in enum order.
		/// </summary>
		public CameraStyleData[] Styles;
		public int Style = 0;
		/// <summary>
		/// When true, Update flies the camera from input and updateCamera and the FixedUpdate angle
		/// input stop.
		/// </summary>
		public bool FreeCameraEnabled = false;
		#endregion

#endregion

#region Properties
		public Transform TCamera {
			get {
				return this.tCamera;
			}
		}

		public Camera CameraObject {
			get {
				return this.cameraObj;
			}
		}

		public float CameraY {
			get {
				return y;
			}
		}

		public float CameraX {
			get {
				return x;
			}
		}

		public bool IsRepositioning {
			get {
				return this.isRepositioning;
			}
		}
#endregion

#region Methods
#region Interface Methods

		// Use this for initialization
		void Awake ()
		{
			Instance = this;
			tCamera = this.gameObject.GetComponent<Transform> ();
			cameraObj = this.gameObject.GetComponent<Camera> ();
			// handleBLur reads blurEffect every LateUpdate once the guards pass, so the object
			// needs a Blur component.
			blurEffect = this.gameObject.GetComponent<Blur> ();

			GameObject targetObj = new GameObject ();
			targetObj.name = "AimTarget";
			AimTarget = targetObj.GetComponent<Transform> ();
		}
	
		// Gets the input player and the initial distance.
		void Start ()
		{
			// If Rewired has no players yet, rw_Player stays null, and FixedUpdate and
			// updateFreeCamera read axes from it.
			if (ReInput.players != null) {
				rw_Player = ReInput.players.GetPlayer (0);
			}

			// Starts at the style distance so the camera does not ease in; e.g. Distance 4 and a
			// style Distance of -1 give 3.
			currentDistance = Settings.Distance + Styles [Style].Distance;
			desiredDistance = currentDistance;
			SStates = Welmerio_SystemStates.Instance;	
		}

		void Update ()
		{
			
			if (Welmerio_ProfileManager.Instance == null) {
				//v ERRRO: Welmerio_ProfileManager Instance doesn't exist.
				return;
			}
			if (player == null) {
				player = Welmerio_PlayerControl.Instance;
			}
			// Exists SystemStates
			if ((SStates == null)) {
				SStates = Welmerio_SystemStates.Instance;	
			}
			if (SStates == null) {
				//v ERROR: Welmerio.System.Welmerio_SystemStates Instance doesn't exist.
				return;
			}
			// Exists Player Component
			if ((player == null)) {
				return;
			}
			// Exists Camera Settings Target component
			if (Settings.Target == null) {
				if (Welmerio_PlayerControl.Instance != null) {
					Settings.Target = Welmerio_PlayerControl.Instance.PComponents.PTransform;
				} else {
					//v ERROR: Player instance doesn't exist.
				}
				// Returns even after finding the target, so following starts on the next frame.
				return;
			}

			if (FreeCameraEnabled) {
				updateFreeCamera ();
			}

			if (_canControl && !FreeCameraEnabled) {
			
				// The chain picks one style per frame; earlier flags win over later ones.
				if (player.PStates.IsSitted) {
					Style = ((int)Style_Type.SITTED);
				} else if (player.PStates.IsUsingAmulet) {
					Style = ((int)Style_Type.AMULET);
				} else if (player.PStates.IsUsingFlashLightZoom) {
					Style = ((int)Style_Type.FLASHLIGHT_AIM);
				} else if (player.PStates.IsUsingFlashLight) {
					Style = ((int)Style_Type.FLASHLIGHT);
				} else if (player.PStates.IsRunning && (player.PPhysics.CurrentVerticalSpeed > 0)) {
					Style = ((int)Style_Type.CAMERA_RUNNING);
				} else {
					Style = ((int)Style_Type.CAMERA_FOLLOW_PLAYER);
				}
			
			}
		
		}

		// Use this to get inputs.
		void FixedUpdate ()
		{
		
			if (Welmerio_ProfileManager.Instance == null) {
				return;
			}
			if (player == null) {
				player = Welmerio_PlayerControl.Instance;
			}
			// Exists SystemStates
			if ((SStates == null)) {
				SStates = Welmerio_SystemStates.Instance;	
			}
			if (SStates == null) {
				return;
			}
			// Exists Player Component
			if ((player == null)) {
				return;
			}
			// Exists Camera Settings Target component
			if (Settings.Target == null) {
				if (Welmerio_PlayerControl.Instance != null) {
					Settings.Target = Welmerio_PlayerControl.Instance.PComponents.PTransform;
				} else {
					//v ERROR: Player instance doesn't exist.
				}
				return;
			}
			
			if (_canControl && !FreeCameraEnabled) {
			
				// Rewrites the Settings speeds every step from profile sensitivity, so inspector
				// values are replaced. E.g. joystick sensitivity 1, full axis and a 0.02 s fixed
				// step turn the camera 18.75 × 0.02 = 0.375 degrees per step.
				if (Welmerio_SystemManager.Instance.GetInputState () == Welmerio_SystemManager.InputState.Joystick) {
					Settings.HorizontalSpeed = (Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraXSensitivity) * 18.75f;
					Settings.VerticalSpeed = (Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraYSensitivity) * 18.75f;
				} else {
					Settings.HorizontalSpeed = (Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraXSensitivity) * 1.8f;
					Settings.VerticalSpeed = (Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraYSensitivity) * 1.8f;
				}
				invertX = (Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraX);
				invertY = (Welmerio_ProfileManager.Instance.CurrentProfileCfg.InvertCameraY);
				inputV = rw_Player.GetAxis ("Camera Vertical");
				inputH = rw_Player.GetAxis ("Camera Horizontal");


				// Invert coordenates.
				if (invertY)
					inputV = -inputV;
				if (invertX)
					inputH = -inputH;


				// Both angles subtract input; the inversion flags flip the input's sign before
				// this.
				y -= inputV * Settings.VerticalSpeed * Time.fixedDeltaTime;
				x -= inputH * Settings.HorizontalSpeed * Time.fixedDeltaTime;
				y = clampAngle (y, Settings.VerticalMin, Settings.VerticalMax);
				// clampAngle wraps once by 360 before clamping, e.g. 361 becomes 1 and -365
				// becomes -5.
				x = clampAngle (x, -360f, 360f);
			}
		
		}

// It is called after all other camera transformations
		void LateUpdate ()
		{
			if (Welmerio_ProfileManager.Instance == null) {
				return;
			}
			if (player == null) {
				player = Welmerio_PlayerControl.Instance;
			}
			// Exists SystemStates
			if ((SStates == null)) {
				SStates = Welmerio_SystemStates.Instance;	
			}
			if (SStates == null) {
				return;
			}
			// Exists Player Component
			if ((player == null)) {
				return;
			}
			// Exists Camera Settings Target component
			if (Settings.Target == null) {
				if (Welmerio_PlayerControl.Instance != null) {
					Settings.Target = Welmerio_PlayerControl.Instance.PComponents.PTransform;
				} else {
					//v ERROR: Player instance doesn't exist.
				}
				return;
			}
			// checkStates runs first so _canControl matches this frame's state, and shakeCam runs
			// after updateCamera because it adds to the rotation just set.
			checkStates ();
			updateCamera ();
			shakeCam ();

			handleAberation ();
			handleBLur ();
			handleDOF ();
		}
#endregion

		/// <summary>
		/// Exposes the pitch limits that clamp y in FixedUpdate.
		/// </summary>
		public float GetMaxVerticalLimit ()
		{
			return Settings.VerticalMax;
		}

		public float GetMinVerticalLimit ()
		{
			return Settings.VerticalMin;
		}

		/// <summary>
		/// Restarts any running shake at full strength; e.g. power 2 for 0.5 s has fallen to power
		/// 1 with 0.25 s left.
		/// </summary>
		public void ShakeCamera (float power, float duration)
		{
			shakePower = power;
			iniPower = power;
			shakeDuration = duration;
			iniDuration = duration;
		}

		/// <summary>
		/// Playing and Action give control without blur; the menu-like states blur and take
		/// control; every other state does neither.
		/// </summary>
		void checkStates ()
		{
			// Blur + Cameracontrol
			if (SStates.CurrentState == Welmerio_SystemStates.GameState.Playing || SStates.CurrentState == Welmerio_SystemStates.GameState.Action) {
				_canBlur = false;
				_canControl = true;
			} else if (SStates.CurrentState == Welmerio_SystemStates.GameState.GameOverMenu
			                                       || SStates.CurrentState == Welmerio_SystemStates.GameState.ShowItem
			                                       || SStates.CurrentState == Welmerio_SystemStates.GameState.Inventory
			                                       || SStates.CurrentState == Welmerio_SystemStates.GameState.ShowItem) {
				_canBlur = true;
				_canControl = false;
			} else {
				_canBlur = false;
				_canControl = false;
			}
		}

		/// <summary>
		/// Does nothing outside Playing and Action or in free mode, which leaves the transform to
		/// GoToPosition and updateFreeCamera.
		/// </summary>
		void updateCamera ()
		{
			if (!_canControl || FreeCameraEnabled) {
				return;
			}
			// E.g. Horizontal 0.5, Vertical 0 and distance 4 give a local (2, 0, 4) that is
			// rotated and subtracted from the target point, putting the camera 2 units to its own
			// left and 4 behind.
			finalOffset.x = Styles [Style].Horizontal;
			finalOffset.y = Styles [Style].Vertical;
			finalOffset.z = 1f;
			// Snaps once within 0.001 so the lerp does not creep forever.
			if (distance (ref offset, ref finalOffset) > 0.001F) {
				offset = Vector3.Lerp (offset, finalOffset, Time.deltaTime * Settings.Smoothing);
			} else {
				offset = finalOffset;
			}
			// Distance flag
			desiredDistance = Settings.Distance + Styles [Style].Distance;
			// Camera rotation
			Quaternion rotation = Quaternion.Euler (y + Styles [Style].Rotation.y, -x + Styles [Style].Rotation.x, Styles [Style].Rotation.z);
			// Style Rotation.y is added to the pitch and Rotation.x to the yaw, while Rotation.z
			// becomes a fixed roll.
			desiredRotation = rotation;
			Vector3 pos = Settings.Target.position;
			// Camera target position
			pos.y += Settings.TargetHeight + offset.y;
			targetPostion.x = pos.x;
			targetPostion.z = pos.z;
			// Only height is smoothed, closing 90% of the gap per frame regardless of frame time;
			// x and z follow the target exactly.
			targetPostion.y = Mathf.Lerp (targetPostion.y, pos.y, 0.9f);
			// Camera desired position
			desiredPosition = targetPostion - (desiredRotation) * offset * desiredDistance;
			// Ray casts for previous sent variables.
			setupRays (ref desiredRotation);
			// Collision-detection
			obstructed = false;
			nearhit = 0;
			// Each cast runs from the target point to one of the five points set up from
			// desiredPosition just above, so any wall between the target and the view frustum
			// counts.
			lineCastHit (ref targetPostion, ref rvp [0]);
			lineCastHit (ref targetPostion, ref rvp [1]);
			lineCastHit (ref targetPostion, ref rvp [2]);
			lineCastHit (ref targetPostion, ref rvp [3]);
			lineCastHit (ref targetPostion, ref rvp [4]);
			// Set nearhit
			if (nearhit > desiredDistance) {
				// A hit farther than the wanted distance must not push the camera past it.
				nearhit = desiredDistance;
			}
      
			if (obstructed) {
				// Move fron collision
				if (nearhit > currentDistance) {
					// Moving back out from an obstacle is smoothed, while moving in toward it
					// snaps at once.
					currentDistance = Mathf.Lerp (currentDistance, nearhit, Time.deltaTime * Settings.Smoothing);
				} else {
					currentDistance = nearhit;
				}
      
			} else {
				// Move toward desire distance
				currentDistance = Mathf.Lerp (currentDistance, desiredDistance, Time.deltaTime * Settings.Smoothing);
			}
			// Set Camera position.
			currentPosition = targetPostion - (desiredRotation) * offset * currentDistance;
			// Position and rotation are written together here; shakeCam then adds to this
			// rotation.
			tCamera.position = currentPosition;
			tCamera.rotation = desiredRotation;

			// Adjust camera aim points.
			if (Style != ((int)Style_Type.AMULET)) {
				// The aim point trails the view center at a rate of 7 per second, except in the
				// amulet style where it snaps.
				AimTarget.position = Vector3.Lerp (AimTarget.position, CameraObject.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, AimTargetDist)), Time.deltaTime * 7f);
			} else {
				AimTarget.position = CameraObject.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, AimTargetDist));
			}

		}

		/// <summary>
		/// Turns from the current local Euler angles instead of x and y, and moves 10 units per
		/// second at full Move axis along the camera's forward and right.
		/// </summary>
		void updateFreeCamera ()
		{
			if (Welmerio_SystemManager.Instance.GetInputState () == Welmerio_SystemManager.InputState.Joystick) {
				Settings.HorizontalSpeed = (Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraXSensitivity) * 9f;
				Settings.VerticalSpeed = (Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraYSensitivity) * 9f;
			} else {
				Settings.HorizontalSpeed = (Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraXSensitivity) * 1.8f;
				Settings.VerticalSpeed = (Welmerio_ProfileManager.Instance.CurrentProfileCfg.CameraYSensitivity) * 1.8f;
			}

			// Joystick speed here uses a factor of 9 instead of the 18.75 used in FixedUpdate.
			float hor = TCamera.localEulerAngles.y + rw_Player.GetAxis ("Camera Horizontal") * Settings.HorizontalSpeed * Time.fixedDeltaTime;
			float ver = TCamera.localEulerAngles.x - rw_Player.GetAxis ("Camera Vertical") * Settings.VerticalSpeed * Time.fixedDeltaTime;


			TCamera.localEulerAngles = new Vector3 (ver, hor, 0f);

			TCamera.position += TCamera.forward * 10f * rw_Player.GetAxis ("Move Vertical") * Time.deltaTime;
			TCamera.position += TCamera.right * 10f * rw_Player.GetAxis ("Move Horizontal") * Time.deltaTime;
		}


		/// <summary>
		/// Line cast for collision,taking in count walls list to detect.
		/// </summary>
		/// <param name="origin">Origin.</param>
		/// <param name="dest">Destination.</param>
		bool lineCastHit (ref Vector3 origin, ref Vector3 dest)
		{
			// Returns whether it hit and updates nearhit and obstructed as side effects; the cast
			// runs from targetPostion.
			RaycastHit hit;
			if (Physics.Linecast (targetPostion, dest, out hit, Settings.Layers)) {
				// With b = 0 the tolerance is 0, so this is true only when nearhit is exactly 0,
				// meaning no earlier hit this frame.
				if (almostEqual (nearhit, 0)) {
					nearhit = hit.distance;
				}
				if (hit.distance < nearhit) {
					nearhit = hit.distance;
				}
				obstructed = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shake starts from the power left after the previous frame and is zero on z, so the
		/// camera never rolls.
		/// </summary>
		private void shakeCam ()
		{
			if (shakeDuration > 0) {
				Vector3 shkVec = UnityEngine.Random.insideUnitSphere * shakePower;
				shkVec.z = 0f;
				sPercentage = shakeDuration / iniDuration;
				shakePower = iniPower * sPercentage;
				shakeDuration -= Time.deltaTime;
				Vector3 tmpRot = tCamera.eulerAngles;
				tCamera.rotation = Quaternion.Euler (tmpRot + shkVec);
			}
		}

		/// <summary>
		/// Raytrace check for collision.
		/// </summary>
		/// <param name="desiredRotation">Desired rotation.</param>
		void setupRays (ref Quaternion desiredRotation)
		{
			// Near-plane half extents; e.g. field of view 60, near 0.3 and aspect 16/9 give x ≈
			// 0.577 × 0.3 × 1.778 ≈ 0.308 and y ≈ 0.173.
			rvd.z = cameraObj.nearClipPlane;
			rvd.x = Mathf.Tan (cameraObj.fieldOfView * 0.5f * Mathf.Deg2Rad) * rvd.z * cameraObj.aspect;
			rvd.y = rvd.x / cameraObj.aspect;

			rvp [0] = desiredRotation * new Vector3 (-rvd.x, rvd.y, 0.02f) + (desiredPosition);
			rvp [1] = desiredRotation * new Vector3 (rvd.x, rvd.y, 0.02f) + (desiredPosition);
			rvp [2] = desiredRotation * new Vector3 (-rvd.x, -rvd.y, 0.02f) + (desiredPosition);
			rvp [3] = desiredRotation * new Vector3 (rvd.x, -rvd.y, 0.02f) + (desiredPosition);
			// Uses the camera's forward as left by the previous frame, since this frame's rotation
			// is set later in updateCamera.
			rvp [4] = desiredPosition - tCamera.forward * 0.02F;
		}

		/// <summary>
		/// Relative tolerance of 1e-15 of the larger magnitude.
		/// </summary>
		static bool almostEqual (float a, float b)
		{
			double precision = Math.Max (Math.Abs (a), Math.Abs (b)) * 1E-15;
			return Math.Abs (a - b) <= precision;
		}

		static float distance (ref Vector3 a, ref Vector3 b)
		{
			return (a - b).magnitude;
		}

		/// <summary>
		/// Wraps only once, so angles beyond ±720 still reach the clamp unwrapped.
		/// </summary>
		static float clampAngle (float angle, float min, float max)
		{
			if (angle < -360f) {
				angle += 360f;
			}
			if (angle > 360) {
				angle -= 360f;
			}
			return Mathf.Clamp (angle, min, max);
		}

		/// <summary>
		/// Needs _profile, which handleDOF or handleAberation fetch in LateUpdate.
		/// </summary>
		public void SetExposure (float exposure, MonoBehaviour obj, string finishMethod)
		{
			this.StartCoroutine (waitExposure (exposure, obj, finishMethod));
		}

		/// <summary>
		/// Sets exposure back to the profile brightness at once, with no ramp.
		/// </summary>
		public void RestoreExposure ()
		{
			var s = _profile.colorGrading.settings;
			s.basic.postExposure = Welmerio_ProfileManager.Instance.CurrentProfileCfg.Brightness;
			_profile.colorGrading.settings = s;
		}

		/// <summary>
		/// Raises exposure by 1 per frame and never lowers it; e.g. from 0 to 2.5 it passes 1, 2,
		/// 2.5 over three frames. If already at or above, finishMethod is invoked with no change.
		/// </summary>
		IEnumerator waitExposure (float exposure, MonoBehaviour obj, string finishMethod)
		{
			var s = _profile.colorGrading.settings;
			float cur = s.basic.postExposure;

// turn on
			while (cur < exposure) {
				cur += 1f;
				if (cur > exposure) {
					cur = exposure;
				}
				s.basic.postExposure = cur;
				_profile.colorGrading.settings = s;
				yield return frame;
			}
			// invoke
			obj.Invoke (finishMethod, 0.1f);
		}

		/// <summary>
		/// The settings are a struct copy, so changes only take effect when assigned back; the
		/// values are also stored so handleDOF keeps easing from them.
		/// </summary>
		public void SetDOFSettings (float distance, float aperture)
		{
			var s = _profile.depthOfField.settings;

			_profile.depthOfField.settings = s;

			s.focusDistance = distance;
			s.aperture = aperture;
			_dofDist = distance;
			_dofFstop = aperture;

			_profile.depthOfField.settings = s;
		}

		void handleDOF ()
		{
			if (_profile == null) {
				// Fetches the profile lazily from the PostProcessingBehaviour on this object.
				_profile = this.gameObject.GetComponent<PostProcessingBehaviour> ().profile;
			}
			if ((_profile == null) || (!_profile.depthOfField.enabled)) {
				return;
			}


			if (!_canControl) {
				return;
			}
		
			// Distance
			if (_dofDist < Styles [Style].DOF_Focus_Distance || _dofDist > Styles [Style].DOF_Focus_Distance) {
				// Eases toward the style's focus; e.g. 0.016 s × Smoothing 3 closes about 5% of
				// the gap per frame.
				_dofDist = Mathf.LerpUnclamped (_dofDist, Styles [Style].DOF_Focus_Distance, Time.deltaTime * Settings.Smoothing);
			}


			// FStop
			if (_dofFstop < Styles [Style].DOF_FStop || _dofFstop > Styles [Style].DOF_FStop) {
				_dofFstop = Mathf.LerpUnclamped (_dofFstop, Styles [Style].DOF_FStop, Time.deltaTime * Settings.Smoothing);
			}
		
			SetDOFSettings (_dofDist, _dofFstop);
		}


		/// <summary>
		/// Only while the game state is Playing or Action: intensity rises to 1 at 1 per second
		/// while the amulet is used and falls at 1.5 per second otherwise, so a full fade in takes
		/// about 1 s and out about 0.67 s.
		/// </summary>
		void handleAberation ()
		{
			if ((SStates.CurrentState != Welmerio_SystemStates.GameState.Playing
			                       && SStates.CurrentState != Welmerio_SystemStates.GameState.Action)) {
				return;
			}
			if (_profile == null) {
				_profile = this.gameObject.GetComponent<PostProcessingBehaviour> ().profile;
			}
			if ((_profile == null) || (!_profile.chromaticAberration.enabled)) {
				return;
			}
			if (!_canControl) {
				return;
			}
			var s = _profile.chromaticAberration.settings;
			if (Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet) {
				if (s.intensity < 1f) {
					s.intensity += 1f * Time.deltaTime;
				}
				if (s.intensity > 1f) {
					s.intensity = 1f;
				}
				if (_profile.chromaticAberration.settings.intensity < 1f) {
					_profile.chromaticAberration.settings = s;
				}
			} else {
				if (s.intensity > 0f) {
					s.intensity -= 1f * Time.deltaTime * 1.5f;
				}
				if (s.intensity < 0f) {
					s.intensity = 0f;
				}
				if (_profile.chromaticAberration.settings.intensity > 0f) {
					_profile.chromaticAberration.settings = s;
				}
			}
		}

		/// <summary>
		/// Blur fades in while a menu-like state is active and fades out otherwise.
		/// </summary>
		void handleBLur ()
		{
			if (_canBlur) {
				enableBLur ();
			} else {
				disableBlur ();
			}
		}

		void disableBlur ()
		{
			if (blurEffect.enabled) {
				if (blurEffect.iterations > 0) {
					// blurIterations keeps the fractional count because iterations is an integer;
					// at 40 per second, 10 iterations fade out in about 0.25 s.
					blurIterations -= Time.deltaTime * 40f;
					blurEffect.iterations = ((int)blurIterations);
				} else {
					blurEffect.iterations = 0;
					blurEffect.enabled = false;
				}
			}
		}

		void enableBLur ()
		{
			if (!blurEffect.enabled) {
				// Restarts the count from 0 each time blur turns on, so the fade-in always begins
				// unblurred.
				blurIterations = 0f;
				blurEffect.enabled = true;
			}
			if (blurEffect.iterations < 10) {
				// Reaches the cap of 10 iterations in about 0.25 s.
				blurIterations += Time.deltaTime * 40f;
				blurEffect.iterations = ((int)blurIterations);
			} else {
				blurEffect.iterations = 10;
			}
		}

		/// <summary>
		/// Sets the yaw directly; FixedUpdate keeps adding input from this value.
		/// </summary>
		public void SetManualRotation (float rotation)
		{
			x = rotation;
		}

		/// <summary>
		/// Snaps to the transform after one end-of-frame wait.
		/// </summary>
		public void GoToPosition (Transform pos)
		{
			if (SStates.CurrentState == Welmerio_SystemStates.GameState.Playing || SStates.CurrentState == Welmerio_SystemStates.GameState.Action) {
				return;
			}
			this.StartCoroutine (goToFixedPosition (pos));
		}

		/// <summary>
		/// Eases to the transform, then after sec seconds switches the game to Playing; with sec 0
		/// the state is left as is.
		/// </summary>
		public void GoToPosition (Transform pos, float sec)
		{
			if (SStates.CurrentState == Welmerio_SystemStates.GameState.Playing || SStates.CurrentState == Welmerio_SystemStates.GameState.Action) {
				return;
			}
			this.StartCoroutine (waitGoToPositionTime (pos, sec));
		}

		/// <summary>
		/// Like the timed overload but invokes finishMethod on obj by name instead of changing
		/// state.
		/// </summary>
		public void GoToPosition (Transform pos, float sec, MonoBehaviour obj, string finishMethod)
		{
			if (SStates.CurrentState == Welmerio_SystemStates.GameState.Playing || SStates.CurrentState == Welmerio_SystemStates.GameState.Action) {
				return;
			}
			this.StartCoroutine (waitGoToPositionTime (pos, sec, obj, finishMethod));
		}

		IEnumerator goToFixedPosition (Transform pos)
		{
			yield return frame;
			Vector3 nextPos = pos.position;
			Quaternion nextRot = pos.rotation;
			TCamera.rotation = nextRot;
			TCamera.position = nextPos;
		}

		/// <summary>
		/// Lerps at 6 per second until within 0.001 units and 0.001 degrees or 3.2 s pass, then
		/// snaps exactly onto the transform.
		/// </summary>
		IEnumerator waitGoToPositionTime (Transform pos, float seconds)
		{
			isRepositioning = true;
			Vector3 nextPos = pos.position;
			Quaternion nextRot = pos.rotation;

			float s = 3.2f;
			bool reached = false;
			while (s > 0f && !reached) {
				TCamera.rotation = Quaternion.Lerp (TCamera.rotation, nextRot, Time.deltaTime * 6f);
				TCamera.position = Vector3.Lerp (TCamera.position, nextPos, Time.deltaTime * 6f);
				s -= Time.deltaTime;

				//if distance between next and current <= 0.001f && angle between next and current rotation <= 0.001f then set reached = true
				Vector3 orig = TCamera.position;
				if ((distance (ref orig, ref nextPos) <= 0.001f)
				    && (Quaternion.Angle (TCamera.rotation, nextRot) <= 0.001f)) {
					reached = true;
				}
				yield return frame;
			}

			TCamera.rotation = nextRot;
			TCamera.position = nextPos;

			if (seconds > 0f) {
				yield return new WaitForSeconds (seconds);
				Welmerio.System.Welmerio_SystemStates.Instance.SetPlayingState ();
			}
			isRepositioning = false;
		}

		/// <summary>
		/// Unlike the overload above, waits even when seconds is 0 and then invokes finishMethod
		/// 0.1 s later.
		/// </summary>
		IEnumerator waitGoToPositionTime (Transform pos, float seconds, MonoBehaviour obj, string finishMethod)
		{
			isRepositioning = true;
			Vector3 nextPos = pos.position;
			Quaternion nextRot = pos.rotation;

			float s = 3.2f;
			bool reached = false;
			while (s > 0f && !reached) {
				TCamera.rotation = Quaternion.Lerp (TCamera.rotation, nextRot, Time.deltaTime * 6f);
				TCamera.position = Vector3.Lerp (TCamera.position, nextPos, Time.deltaTime * 6f);
				s -= Time.deltaTime;

				//if distance between next and current <= 0.001f && angle between next and current rotation <= 0.001f then set reached = true
				Vector3 orig = TCamera.position;
				if ((distance (ref orig, ref nextPos) <= 0.001f)
				    && (Quaternion.Angle (TCamera.rotation, nextRot) <= 0.001f)) {
					reached = true;
				}

				yield return frame;
			}
			TCamera.rotation = nextRot;
			TCamera.position = nextPos;
			yield return new WaitForSeconds (seconds);
			// invoke 
			obj.Invoke (finishMethod, 0.1f);
			isRepositioning = false;
		}
#endregion

#region Serializable Private Classes
		/// <summary>
		/// Base values shared by all styles; Update fills Target from the player's transform when
		/// it is empty.
		/// </summary>
		[Serializable]
		public class CameraSettings
		{
			public Transform Target;

			/// <summary>
			/// Layers the collision line casts test against.
			/// </summary>
			[Header ("Collision Layer")]
			public LayerMask Layers;

			[Space]
			[Range (0f, 10f)]
			public float TargetHeight = 1f;

			[Range (0f, 10f)]
			public float Distance = 4f;
			[Range (0f, 10f)]
			public float Smoothing = 3f;
			[Range (0.1f, 5f)]
			public float HorizontalSpeed = 1.2f;
			[Range (0.1f, 5f)]
			public float VerticalSpeed = 1.2f;

			/// <summary>
			/// Pitch limits in degrees for y.
			/// </summary>
			[Header ("Limits")]
			[Range (-180, -10)]
			public float VerticalMin = -56f;
			[Range (10, 180)]
			public float VerticalMax = 56f;
		}

		/// <summary>
		/// Per-style values added to CameraSettings: Distance to the base distance, Vertical and
		/// Horizontal as offset scaled by distance, Rotation to the angles, and DOF values as
		/// handleDOF targets.
		/// </summary>
		[Serializable]
		public class CameraStyleData
		{

			public string Name;
			[Range (-2f, 2f)]
			public float Vertical;
			[Range (-2f, 2f)]
			public float Horizontal;
			[Range (-4f, 4f)]
			public float Distance;
			public Vector3 Rotation = Vector3.zero;

			[Header ("VFX")]
			public float DOF_Focus_Distance = 5.069929f;
			public float DOF_FStop = 1.7f;
		}

#endregion
	}
}
