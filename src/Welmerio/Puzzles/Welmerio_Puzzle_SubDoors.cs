/*
 * Runs a magnetic door puzzle in which the player selects a bar, starts or stops its sideways sine
 * motion, and then tries to raise a locking stake. The stake either reaches its end point, which
 * opens the door, or collides with something and slides back down. A DoorStates machine drives
 * each frame. Bar input is read only while Idle. Accept moves the state to waiting and, 0.5 s
 * later, to GoingUp. Arrival leads to Finished, and a collision leads to waiting and then
 * GoingDown. GoingDown becomes reseting, and reseting returns to Idle once every bar has lerped
 * home. The puzzle starts only when the required generator puzzles are solved, and a coroutine
 * checks the same condition every second to turn on the power lights.
 */
using System.Collections;
using UnityEngine;
using Welmerio.System;
using Welmerio.Player;
using Welmerio.IGUI;

namespace Welmerio.Puzzles {
	[global::System.Serializable]
	public class Bars {
		public Transform BarTransform;
		public float BarSpeed;
		public float InitPhase;
		public float time;
		public Vector3 InitPosition;
		public Vector3 ResetingPosition;
	}

	public class Welmerio_Puzzle_SubDoors : Welmerio_Puzzle {
		private enum DoorStates {
			Idle = 0, GoingUp, GoingDown, reseting, waiting, Finished
		};

		/// <summary>
		/// Peak sideways displacement of a bar along its right axis, in world units.
		/// </summary>
		public float Amplitude =          .5f;		
		public float LockerSpeed =        1.5f;
		public float BarResetSpeed =      7.5f;
		public float GearSpeed =          60.0f;
		/// <summary>
		/// Seconds the door takes to rise, used as the duration in LerpMove.
		/// </summary>
		public float DoorUpTime =         3.0f;

		public Bars[] Bar;
		public Transform Door;
		public Transform DoorStake;
		public Rigidbody DoorRb;

		public Transform InitDoorPositionTransf;
		public Transform FinalDoorStakePositionTransf;
		public Transform FinalDooorPosition;
		public Transform CameraPosition;

		public Transform Gear1;
		public Transform Gear2;

		[Header ("UI")]
		public GameObject PuzzleUI;
		public GameObject UIActivate;
		public RectTransform UIItem;
		/// <summary>
		/// Y position of the UI marker for each bar, indexed by currBarIndex, so it needs at least
		/// Bar.Length entries.
		/// </summary>
		public float[] ItemHeight;

		[Header ("Power Lights")]
		public GameObject PowerUpGO;

		private bool isPowerOn;
		private float cameraFocus;
		
		/// <summary>
		/// Holds 1 for each bar that has reached its ResetingPosition during a reset and 0
		/// otherwise.
		/// </summary>
		private int[] reseted;
		private int currBarIndex;

		/// <summary>
		/// Cached waits that the coroutines reuse instead of creating new ones at each yield.
		/// </summary>
		private WaitForSeconds wsec = new WaitForSeconds(1);
		private WaitForSeconds ws = new WaitForSeconds(.2f);
		private WaitForSeconds wss = new WaitForSeconds(.5f);
		private WaitForSeconds wsss = new WaitForSeconds (.5f);

		//door
		private bool isDoorOpen = false;
		private bool barIsMoving = false;
		/// <summary>
		/// Shared by OpenDoor and ResetBarsPos so each one posts its start sound only once.
		/// </summary>
		private bool soundHasPlayed = false;
		/// <summary>
		/// Elapsed time for LerpMove, zeroed whenever a new movement phase begins.
		/// </summary>
		private float currentLerpTime;
		private Vector3 DoorInitPos;
		private DoorStates State = DoorStates.Idle;
		bool isChangingBar;

		protected override void setupPuzzle () {
			// A solved door is placed at its open position, and its UI and this component are
			// removed.
			if (Solved) {
				if (PowerUpGO != null) PowerUpGO.SetActive(true);
				isPowerOn = true;
				Door.position = FinalDooorPosition.position;
				UnityEngine.Object.Destroy(PuzzleUI);
				UnityEngine.Object.Destroy(this);
			} else {
				//initialize bar positions at the beginning
				SetInitPositions();
				disableGameObjects(PuzzleUI);
				reseted = new int[Bar.Length];
				DoorInitPos = Door.position;
				setFocus();
				// Turns off gravity and leaves the door rigidbody free to move only along Y.
				setConstraints();
				StartCoroutine(checkIfPowerIsOn());
			}		
		}

		void setConstraints() {
			DoorRb.useGravity = false;
			DoorRb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		}

		void setFocus() {
			// Puzzle ids not listed here leave cameraFocus at 0.
			switch(Id) {
			case PuzzleId.MagneticDoorMoonchild:
				cameraFocus = 3.4f;
				break;
			case PuzzleId.MagneticDoorMain:
				cameraFocus = 4.17f;
				break;
			case PuzzleId.MagneticDoorBurningCrimson:
				cameraFocus = 3.77f;
				break;
			}			
		}

		protected override void beforeStartPuzzle () {
			// The Burning Crimson door needs only generator one; every other door needs both
			// generators. checkIfPowerIsOn uses the same rule.
			if (Id == PuzzleId.MagneticDoorBurningCrimson && profileManager.IsPuzzleSolved(PuzzleId.GeneratorOne)) {
				base.beforeStartPuzzle ();
			} else if (Id != PuzzleId.MagneticDoorBurningCrimson && profileManager.IsPuzzleSolved(PuzzleId.GeneratorOne) && profileManager.IsPuzzleSolved(PuzzleId.GeneratorTwo)) {
				base.beforeStartPuzzle ();
			} else {
				string _text = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.TemplePuzzleDoorsPower;
				Welmerio_HelperMessage.Instance.ShowSubtitle(_text, 3f);	
				// The voice line plays only on the first refused attempt, while the subtitle
				// repeats each time.
				if (!playedSFX) {
					playedSFX = true;
					AkSoundEngine.PostEvent ("play_vx_alex_wild_ponder", Welmerio_PlayerControl.Instance.gameObject);		
				}
			}
		}

		protected override void onStartPuzzle () {
			player.RenderPlayerOnOff(false);
			setPuzzleState();
			Welmerio_PlayerCamera.Instance.GoToPosition (CameraPosition, 0f);
			if (Id == PuzzleId.MagneticDoorMoonchild) {
				player.PComponents.Camera.SetDOFSettings (cameraFocus, .9f);
			} else {
				player.PComponents.Camera.SetDOFSettings (cameraFocus, .1f);
			}
			enableGameObjects(PuzzleUI);
			// Places the marker at the bar that is currently selected, which keeps its value from
			// the previous session.
			Vector3 pos = UIItem.localPosition;
			pos.y = ItemHeight [currBarIndex];
			UIItem.localPosition = pos;
		}

		protected override void onUpdatePuzzle() {
			// Bar selection and motion respond only while Idle. Door logic runs every frame so the
			// stake and door can keep moving in the other states.
			if (State == DoorStates.Idle) {
				ChangeBar ();
				moveBars ();
			}
			OpenDoor();	
			DoorMovement();
			base.onUpdatePuzzle();	

		}

		/// <summary>
		/// A custom initialized function we use to set the initial
		/// true and false positions/ We use the letfest bar as the model.
		/// </summary>
		private void SetInitPositions()
		{
			for(int i = 0; i < Bar.Length; i++)
			{
				//Set the initial position equal to the backdrop position
				Bar[i].InitPosition = Bar[i].BarTransform.position;
				//to make a semicircular shape we must shift all the bars a little to the left
				Bar[i].BarTransform.position = Bar[i].BarTransform.position + -Amplitude * Mathf.Sin(Bar[i].BarSpeed * Bar[i].time + Bar[i].InitPhase) * Bar[i].BarTransform.right;
				Bar[i].ResetingPosition = Bar[i].BarTransform.position;
			}
			DoorStake.position = InitDoorPositionTransf.position;
		}

		void ChangeBar() {
			if (!barIsMoving && !isChangingBar) {
				// Pushing up moves to a lower index and pushing down to a higher one, clamped to
				// the array bounds and repeated every 0.2 s while held.
				if (rw_Player.GetAxis("Move Vertical") > 0.1f && currBarIndex > 0) {
					currBarIndex--;
					isChangingBar = true;
					Invoke ("changeBarEnd", .2f);
					AkSoundEngine.PostEvent ("play_sx_ui_shadowpuzzle_select", currentGO);					
				} else if (rw_Player.GetAxis("Move Vertical") < -0.1f && currBarIndex < Bar.Length -1) {
					currBarIndex++;
					isChangingBar = true;
					Invoke ("changeBarEnd", .2f);
					AkSoundEngine.PostEvent ("play_sx_ui_shadowpuzzle_select", currentGO);					
				}
				if (isChangingBar) {
					Vector3 pos = UIItem.localPosition;
					pos.y = ItemHeight [currBarIndex];
					UIItem.localPosition = pos;
				}
			}
		}
			
		void changeBarEnd() {
			isChangingBar = false;
		}

		/// <summary>
		/// function to move bars on the screen
		/// </summary>
		void moveBars() {
			// Each press of Symbol toggles motion of the selected bar and starts or stops its
			// slide sound.
			if (rw_Player.GetButtonDown ("Symbol") && !barIsMoving) {
				barIsMoving = true;
				AkSoundEngine.PostEvent ("play_sx_env_puzzle_door_metal_slide", Bar[currBarIndex].BarTransform.gameObject);		
			} else if (rw_Player.GetButtonDown ("Symbol") && barIsMoving) {
				barIsMoving = false;
				AkSoundEngine.PostEvent ("stop_sx_env_puzzle_door_metal_slide", Bar[currBarIndex].BarTransform.gameObject);		
			}
			

			if (barIsMoving) 
			{
				//Basically the formula for the sin wave is in terms of the speed of the bar, and a phase shift, since we want the
				//for some same speed, each wave is going to be at a different point, so the phase shift calss for the wave to
				//start with a different sinusoide positino on it's vertex (like a jumping wave) and the speed determines how fast
				//the Bar is moving.

				float wave = Mathf.Sin(Bar[currBarIndex].BarSpeed * Bar[currBarIndex].time + Bar[currBarIndex].InitPhase);
				// For example, with Amplitude 0.5 and wave -1, the bar sits 0.5 units to the right
				// of InitPosition.
				Bar[currBarIndex].BarTransform.position = Bar[currBarIndex].InitPosition - Amplitude * wave * Bar[currBarIndex].BarTransform.right;
				// time advances only while the bar moves, so a stopped bar continues from the same
				// point on its wave.
				Bar[currBarIndex].time += Time.deltaTime;

			}
		}

		/// <summary>
		/// Function with the logic for when the door moves up if unlocked, or locked down if the player misses,
		/// it determines state of the player in the minigame
		/// </summary>
		void DoorMovement() {
			// The accept prompt is shown only when the puzzle is Idle and no bar is moving.
			if (!barIsMoving && State == DoorStates.Idle) {
                if (!UIActivate.activeSelf)
                    enableGameObjects(UIActivate);
            } else if (UIActivate.activeSelf) {
                disableGameObjects(UIActivate);
            }
            
			if ((rw_Player.GetButtonDown("UI-ACCEPT") && !barIsMoving) && State == DoorStates.Idle)
			{
				// The waiting state blocks further accept presses and bar input during the 0.5 s
				// before the stake rises.
				State = DoorStates.waiting;
				StartCoroutine (waitToMoveDoor ());
			}

			if (State == DoorStates.GoingUp)
			{
				// The two gears turn in opposite directions, and both reverse while going down.
				Gear1.localRotation = Quaternion.Euler(0, 0, -GearSpeed * Time.deltaTime) * Gear1.localRotation;
				Gear2.localRotation = Quaternion.Euler(0, 0, GearSpeed * Time.deltaTime) * Gear2.localRotation;
				DoorRb.position =  Vector3.MoveTowards(transform.position, FinalDoorStakePositionTransf.position, LockerSpeed * Time.deltaTime);
				// The stake counts as arrived once it is within 0.05 units below its final Y, and
				// then snaps to it.
				if(FinalDoorStakePositionTransf.position.y - DoorStake.position.y <= 0.05)
				{
					AkSoundEngine.PostEvent ("stop_sx_env_puzzle_door_lock_slide", DoorStake.gameObject);	
					AkSoundEngine.PostEvent ("play_sx_env_puzzle_door_lock_slide_success", DoorStake.gameObject);	
					DoorStake.position = FinalDoorStakePositionTransf.position;
					State = DoorStates.Finished;
				}
			}

			if (State == DoorStates.GoingDown)
			{
				Gear1.localRotation = Quaternion.Euler(0, 0, GearSpeed * Time.deltaTime) * Gear1.localRotation;
				Gear2.localRotation = Quaternion.Euler(0, 0, -GearSpeed * Time.deltaTime) * Gear2.localRotation;
				// The stake falls at twice the rising speed.
				DoorRb.position = Vector3.MoveTowards(transform.position, InitDoorPositionTransf.position, LockerSpeed * 2.0f * Time.deltaTime);
				if (DoorStake.position.y <= InitDoorPositionTransf.position.y)
				{
					AkSoundEngine.PostEvent ("stop_sx_env_puzzle_door_lock_slide", DoorStake.gameObject);	
					DoorStake.position = InitDoorPositionTransf.position;
					// Reaching the bottom snaps the stake, zeroes the lerp clock and hands over to
					// ResetBarsPos.
					currentLerpTime = 0.0f;
					State = DoorStates.reseting;
				}
			}

			if (State == DoorStates.reseting)
			{
				ResetBarsPos();
			}
		}

		/// <summary>
		/// Function to open the door and close it
		/// </summary>
		void OpenDoor() {
			if (State == DoorStates.Finished && !isDoorOpen) 
			{
				// The door-open sound is posted only on the first frame of opening.
				if (!soundHasPlayed) {
					AkSoundEngine.PostEvent ("play_sx_env_puzzle_door_open", DoorStake.gameObject);		
					soundHasPlayed = true;
				}
				if (PuzzleUI.activeSelf) {
					disableGameObjects(PuzzleUI);
				}
				// Eases the door from the position stored at setup to the open position over
				// DoorUpTime.
				LerpMove (DoorInitPos, FinalDooorPosition.position, DoorUpTime);
				if (Door.position.y >= FinalDooorPosition.position.y)
				{
					Door.position = FinalDooorPosition.position;
					isDoorOpen = true;
				}
			}
			else if (State == DoorStates.Finished && isDoorOpen)
			{
				StartCoroutine (WaitToFinish());
			}
		}

		void ResetBarsPos() {
			if (!soundHasPlayed) {
				AkSoundEngine.PostEvent ("play_sx_env_puzzle_door_metal_slide", Bar[currBarIndex].BarTransform.gameObject);		
				soundHasPlayed = true;
			}
			for (int i = 0;i < Bar.Length;i++) {
				Vector3 reset = Bar [i].ResetingPosition;
				Vector3 curr = Bar [i].BarTransform.position;
				// Covers a fraction BarResetSpeed*deltaTime of the remaining distance each frame.
				// For example, 7.5 * 0.016 is 0.12, so 12% per frame, and the bar snaps once it is
				// within 0.01.
				Bar [i].BarTransform.position = Vector3.Lerp (curr, reset, BarResetSpeed * Time.deltaTime);
				if (Mathf.Abs(Vector3.Magnitude(curr - reset)) < .01f)
				{
					Bar [i].BarTransform.position = reset;
					reseted [i] = 1;
				}
			}
			// Sums the reseted flags. When every bar is home, the sound stops, the state returns
			// to Idle, and all flags and wave clocks are zeroed for the next attempt.
			int acum = 0;
			for (int i = 0;i < reseted.Length;i++) {
				acum = acum + reseted [i];
			}
			if (acum == reseted.Length) {
				soundHasPlayed = false;
				AkSoundEngine.PostEvent ("stop_sx_env_puzzle_door_metal_slide", Bar[currBarIndex].BarTransform.gameObject);		
				State = DoorStates.Idle;
                for (int i = 0;i < reseted.Length;i++) {
				    reseted [i] = 0;
                    Bar [i].time = 0;
                }
			}
		}

		/// <summary>
		/// Function used to move an object, similar to Lerp, separated so we can 
		/// interpolate more points
		/// </summary>
		/// <param name="start">Start position.</param>
		/// <param name="end">End position.</param>
		/// <param name="time">Time of movement.</param>
		void LerpMove(Vector3 start, Vector3 end, float time) {
			currentLerpTime += Time.deltaTime;
			// Clamping keeps t at or below 1, so the door never overshoots the end point.
			if (currentLerpTime > time) {
				currentLerpTime = time;
			}

			float t = currentLerpTime / time;
			// This is the smootherstep curve 6t^5-15t^4+10t^3, which starts and ends with zero
			// speed. For example, t=0.5 gives 0.5 and t=0.25 gives about 0.10.
			t = t * t * t * (t * (6.0f * t - 15.0f) + 10.0f); 
			Door.position = Vector3.Lerp (start, end, t);
		}

		protected override void beforeLeavePuzzle() {
			// Puzzle specific
			LeavePuzzle();

			// Common puzzle garbage collection
			disableGameObjects(PuzzleUI);

			// End of puzzle enabling
			StartCoroutine(waitToShowPlayer());
		}

		/// <summary>
		/// Checks once a second, and only after a profile is loaded, until the generator rule
		/// holds; then it turns on the power lights.
		/// </summary>
		IEnumerator checkIfPowerIsOn() {
			while (!isPowerOn) {
			yield return wsec;
				if (profileManager != null && profileManager.CurrentProfile != null) {
					if (Id == PuzzleId.MagneticDoorBurningCrimson && profileManager.IsPuzzleSolved(PuzzleId.GeneratorOne)) {
						isPowerOn = true;
						break;
					} else if (Id != PuzzleId.MagneticDoorBurningCrimson && profileManager.IsPuzzleSolved(PuzzleId.GeneratorOne) && profileManager.IsPuzzleSolved(PuzzleId.GeneratorTwo)) {
						isPowerOn = true;
						break;
					}
				}
			}
			if (PowerUpGO != null) PowerUpGO.SetActive(true);
		}

		/// <summary>
		/// After the player is shown again, a solved puzzle removes its UI and this component.
		/// </summary>
		IEnumerator waitToShowPlayer() {
			yield return ws;
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
			if (Solved) {
				UnityEngine.Object.Destroy(PuzzleUI);
				UnityEngine.Object.Destroy(this);
			}
		}
		
		public IEnumerator waitToMoveDoor() {
			yield return wss;
			State = DoorStates.GoingUp;
			AkSoundEngine.PostEvent ("play_sx_env_puzzle_door_lock_slide", DoorStake.gameObject);
		}

		/// <summary>
		/// Marks the puzzle solved, leaves it and stops further interaction.
		/// </summary>
		IEnumerator WaitToFinish () {
			yield return wsss;
			solvePuzzle();
			beforeLeavePuzzle();
			CanInteract = false;
		}

		void OnCollisionEnter(Collision col) {
			// A collision while rising fails the attempt: the fail sound plays, the state waits,
			// and the stake starts down after 1 s.
			if (State == DoorStates.GoingUp) {
				AkSoundEngine.PostEvent ("stop_sx_env_puzzle_door_lock_slide", DoorStake.gameObject);
				AkSoundEngine.PostEvent ("play_sx_env_puzzle_door_lock_slide_fail", DoorStake.gameObject);
				State = DoorStates.waiting;
				Invoke ("startGoingDown", 1f);
			}
		}

		void startGoingDown() {
			AkSoundEngine.PostEvent ("play_sx_env_puzzle_door_lock_slide", DoorStake.gameObject);
			State = DoorStates.GoingDown;
			// Zeroes the lerp clock at the start of the descent.
			currentLerpTime = 0f;
		}
	}
}
