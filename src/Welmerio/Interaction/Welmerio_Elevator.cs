/*
 * Moves a lift between up to three floor positions once its linked puzzle is solved in the
 * profile. A player in the trigger who faces it and presses accept gets a yes/no prompt; a yes
 * seats the player at AlexPosition, parents them to the lift and picks the next floor. Each Go
 * method starts a coroutine that calls moveElevator at the end of every frame until arrival clears
 * isMoving. Arrival sets the floor blockers and, for prompted rides, releases the player back to
 * the playing state. A separate coroutine polls once a second to swap the power lights.
 */
using UnityEngine;
using System.Collections;
using Welmerio.IGUI;
using Welmerio.Puzzles;
using Welmerio.System;
using Rewired;
using Welmerio.Player;

namespace Welmerio.Interaction
{
	public class Welmerio_Elevator : MonoBehaviour 
	{
		
		public enum ELPositions
		{
			FirstFloor,
			SecondFloor,
			ThirdFloor
		}

		public Transform Elevator;
		
		[Header("Positions")]
		public Transform FirstFloorPosition;
		public Transform SecondFloorPosition;
		public Transform ThirdFloorPosition;
		public Transform AlexPosition;
		
		[Header("Blockers")]
		public Collider FirstFloorBlocker;
		public Collider SecondFloorBlocker;
		public Collider ThirdFloorBlocker;
		
		public Welmerio_Puzzle.PuzzleId PuzzleId;
		
		[Header("Power Lights")]
		public GameObject PowerDownGO;
		public GameObject PowerUpGO;
		
		public float Speed = 5f;
		/// <summary>
		/// Updated only on arrival, so while moving it still names the floor that was left, which
		/// moveElevator uses to pick a direction.
		/// </summary>
		public ELPositions ElevatorPos = ELPositions.ThirdFloor;
		
		private Welmerio_ProfileManager profileManager;
		private bool isInsideCollider;
		private Rewired.Player rw_Player;
		private Transform elevatorTrigger;
		private bool isMoving;
		private ELPositions targetPos = ELPositions.ThirdFloor;
		/// <summary>
		/// Cached yield objects, reused by the coroutines on every loop.
		/// </summary>
		private WaitForEndOfFrame weof = new WaitForEndOfFrame();
		private WaitForSeconds wsec = new WaitForSeconds(1f);
		/// <summary>
		/// Set only for rides started from the prompt, so arrival unparents the player and restores
		/// the playing state; trigger-started rides leave it false.
		/// </summary>
		private bool shouldChangeState;
		/// <summary>
		/// Ends the power-light polling loop; canOperate also sets it.
		/// </summary>
		private bool isPowerOn;
		
		private void Start() 
		{
			elevatorTrigger = gameObject.GetComponent<Transform>();
			
			if (ReInput.players != null)
			{
				rw_Player = ReInput.players.GetPlayer(0);
			}
			
			if (PowerDownGO != null)
			{
				PowerDownGO.SetActive(true);
			}
			if (PowerUpGO != null)
			{
				PowerUpGO.SetActive(false);
			}

			StartCoroutine(checkIfPowerIsOn());
		}
		
		private void OnTriggerEnter(Collider other)
		{
			if (other.tag != "Player")
			{
				return;
			}
			isInsideCollider = true;
		}
		
		private void OnTriggerExit(Collider other)
		{
			if (other.tag != "Player")
			{
				return;
			}
			isInsideCollider = false;
		}
		
		private void OnTriggerStay(Collider other)
		{
			if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing || other.tag != "Player")
			{
				return;
			}
			
			if (rw_Player.GetButtonDown("UI-ACCEPT") && canOperate() && 
				!isMoving && isPlayerFacing())
			{
				string l_sv = null;
				
				
				l_sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.ElevatorOperate;
				// Puts the game in the question state before the prompt, which receives this
				// object and the method name operate for the answer.
				Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
				Welmerio_YesOrNoPrompt.Instance.ShowQuestion(l_sv, gameObject, "operate");
			}
		}

		/// <summary>
		/// True only with the player in the trigger and the puzzle solved; it also marks power on,
		/// which ends the polling loop and switches the lights.
		/// </summary>
		private bool canOperate()
		{
			if (profileManager == null)
			{
				profileManager = Welmerio_ProfileManager.Instance;
			}
			
			if (isInsideCollider && profileManager.IsPuzzleSolved(PuzzleId))
			{
				isPowerOn = true;
				return true;
			}
			return false;
		}

		private void moveElevator(Vector3 pos)
		{
			// Signed gaps to the target height before and after the step; a sign change between
			// them means the step passed the target.
			float before = pos.y - Elevator.position.y;
			// Direction depends only on the floor left: from First the lift moves down and from
			// Third up, so along Elevator.up First sits above Second, which sits above Third.
			switch (ElevatorPos)
			{
				case ELPositions.FirstFloor:
					if (targetPos != ELPositions.FirstFloor)
					{
						Elevator.position -= Elevator.up * Speed * Time.deltaTime;
					}
					break;
				case ELPositions.SecondFloor:
					if (targetPos == ELPositions.FirstFloor)
					{
						Elevator.position += Elevator.up * Speed * Time.deltaTime;
					}
					if (targetPos == ELPositions.ThirdFloor)
					{
						Elevator.position -= Elevator.up * Speed * Time.deltaTime;
					}
					break;
				case ELPositions.ThirdFloor:
					if (targetPos != ELPositions.ThirdFloor)
					{
						Elevator.position += Elevator.up * Speed * Time.deltaTime;
					}
					break;
			}
			
			float after = pos.y - Elevator.position.y;
			float v = Mathf.Abs(after);
			// Arrival uses a 0.1-unit tolerance on y, or a step that passes the target. The lift
			// then snaps exactly to the target height, keeping its own x and z.
			if (v <= 0.1f || before * after < 0f)
			{
				if (isMoving)
				{
					AkSoundEngine.PostEvent("stop_sx_int_elevator", gameObject);
				}
				
				isMoving = false;
				ElevatorPos = targetPos;
				Vector3 v1 = pos;
				v1.x = Elevator.position.x;
				v1.z = Elevator.position.z;
				Elevator.position = v1;
				
				// Disables only the arrived floor's blocker and enables the others; a null blocker
				// is skipped.
				if (ElevatorPos == ELPositions.FirstFloor)
				{
					if (FirstFloorBlocker != null)
					{
						FirstFloorBlocker.enabled = false;
					}
					if (SecondFloorBlocker != null)
					{
						SecondFloorBlocker.enabled = true;
					}
					if (ThirdFloorBlocker != null)
					{
						ThirdFloorBlocker.enabled = true;
					}
				}
				if (ElevatorPos == ELPositions.SecondFloor)
				{
					if (FirstFloorBlocker != null)
					{
						FirstFloorBlocker.enabled = true;
					}
					if (SecondFloorBlocker != null)
					{
						SecondFloorBlocker.enabled = false;
					}
					if (ThirdFloorBlocker != null)
					{
						ThirdFloorBlocker.enabled = true;
					}
				}
				if (ElevatorPos == ELPositions.ThirdFloor)
				{
					if (FirstFloorBlocker != null)
					{
						FirstFloorBlocker.enabled = true;
					}
					if (SecondFloorBlocker != null)
					{
						SecondFloorBlocker.enabled = true;
					}
					if (ThirdFloorBlocker != null)
					{
						ThirdFloorBlocker.enabled = false;
					}
				}
				
				if (shouldChangeState)
				{
					shouldChangeState = false;
					Welmerio_PlayerControl.Instance.PComponents.PTransform.SetParent(null);
					Welmerio_SystemStates.Instance.SetPlayingState();
				}
			}
		}
		
		private bool isPlayerFacing()
		{
			Vector3 direction = elevatorTrigger.position - Welmerio_PlayerControl.Instance.PComponents.PTransform.position;
			float angle = Vector3.Angle(direction, Welmerio_PlayerControl.Instance.PComponents.PTransform.forward);
			
			if (angle < 85f)
			{
				return true;
			}
			return false;
		}

		private void operate(bool answ)
		{
			if (answ)
			{
				Welmerio_PlayerControl.Instance.PComponents.PTransform.position = AlexPosition.position;
				Welmerio_PlayerControl.Instance.PComponents.PTransform.rotation = AlexPosition.rotation;
				Welmerio_PlayerControl.Instance.PComponents.PTransform.SetParent(Elevator);
				Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Action);
				shouldChangeState = true;
				
				// ElevatorPos changes only on arrival, so just one branch runs per call; from
				// Second the lift goes to Third and from Third to First, falling back when that
				// floor position is unassigned.
				if (ElevatorPos == ELPositions.FirstFloor)
				{
					GoSecondFloor();
				}
				if (ElevatorPos == ELPositions.SecondFloor)
				{
					if (ThirdFloorPosition != null)
					{
						GoThirdFloor();
					}
					else
					{
						GoFirstFloor();
					}
				}
				if (ElevatorPos == ELPositions.ThirdFloor)
				{
					if (FirstFloorPosition != null)
					{
						GoFirstFloor();
					}
					else
					{
						GoSecondFloor();
					}
				}
			}
			else
			{
				// A no answer returns straight to the playing state.
				Welmerio_SystemStates.Instance.SetPlayingState();
			}
		}

		/// <summary>
		/// Refuses a new move while one is running or before the puzzle is solved, so two movement
		/// coroutines never overlap.
		/// </summary>
		private bool canMove()
		{
			if (isMoving)
			{
				return false;		
			}

			if (profileManager == null)
			{
				profileManager = Welmerio_ProfileManager.Instance;
			}

			if (!profileManager.IsPuzzleSolved(PuzzleId))
			{
				return false;
			}

			return true;
		}

		public void GoFirstFloor()
		{
			if (!canMove())
			{
				return;
			}
			isMoving = true;
			targetPos = ELPositions.FirstFloor;
			StartCoroutine(firstFloorRoutine());
			AkSoundEngine.PostEvent("play_sx_int_elevator", gameObject);
		}
		
		public void GoSecondFloor()
		{
			if (!canMove())
			{
				return;
			}
			isMoving = true;
			targetPos = ELPositions.SecondFloor;
			StartCoroutine(secondFloorRoutine());
			AkSoundEngine.PostEvent("play_sx_int_elevator", gameObject);
		}
		
		public void GoThirdFloor()
		{
			if (!canMove())
			{
				return;
			}
			isMoving = true;
			targetPos = ELPositions.ThirdFloor;
			StartCoroutine(thirdFloorRoutine());
			AkSoundEngine.PostEvent("play_sx_int_elevator", gameObject);
		}
		
		#region Enumerators
		private IEnumerator checkIfPowerIsOn()
		{
			// Checks once a second; a missing profile or current profile keeps it waiting.
			while (!isPowerOn)
			{
				yield return wsec;

				if (profileManager == null)
				{
					profileManager = Welmerio_ProfileManager.Instance;
				}

				if (profileManager != null && profileManager.CurrentProfile != null && profileManager.IsPuzzleSolved(PuzzleId))
				{
					isPowerOn = true;
					break;
				}
			}

			if (PowerDownGO != null)
			{
				PowerDownGO.SetActive(false);
			}
			
			if (PowerUpGO != null)
			{
				PowerUpGO.SetActive(true);
			}
		}
		
		private IEnumerator firstFloorRoutine()
		{
			// Each loop waits for the end of the frame and steps once; it stops when arrival
			// clears isMoving.
			while (isMoving)
			{
				yield return weof;
				moveElevator(FirstFloorPosition.position);
			}
		}
		
		private IEnumerator secondFloorRoutine()
		{
			while (isMoving)
			{
				yield return weof;
				moveElevator(SecondFloorPosition.position);
			}
		}
		
		private IEnumerator thirdFloorRoutine()
		{
			while (isMoving)
			{
				yield return weof;
				moveElevator(ThirdFloorPosition.position);
			}
		}
		#endregion
	}
}
