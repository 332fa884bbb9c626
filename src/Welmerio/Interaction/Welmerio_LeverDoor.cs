/*
 * Opens a locked stone door with a lever once the player accepts a prompt, and records the unlock
 * in the profile. Pressing Interact while facing the lever inside its trigger shows the prompt
 * after a quarter second, hides the player and moves the camera. A yes answer to PullLever rotates
 * the lever, then raises the door, then restores play. A door already unlocked in the profile is
 * snapped open and its object destroyed half a second after Start.
 */
using UnityEngine;
using System.Collections;
using Welmerio.IGUI;
using Welmerio.System;
using Welmerio.Player;
using Rewired;

namespace Welmerio.Interaction
{
	public class Welmerio_LeverDoor : MonoBehaviour 
	{
		public DoorId Door;
		public float MoveDoorSpeed = 0.02f;
		public float DoorYFinalPos = 9.17f;
		
		public Transform LeverTransform;
		public Transform DoorTransform;
		public Transform CameraPosition;
		
		/// <summary>
		/// Cleared while a prompt or pull is in progress and once the door is open; only a no
		/// answer sets it back.
		/// </summary>
		private bool canInteract = true;

		private Rewired.Player rw_Player;
		private Transform _scTransform;
		private Welmerio_ProfileManager profileManager;
		private bool isMovingDoor;
		private bool isMovingLever;
		private float leverRot;
		private WaitForSeconds whf = new WaitForSeconds(0.25f);
		
		private void Start()
		{
			profileManager = Welmerio_ProfileManager.Instance;
			_scTransform = transform;
			
			Invoke("checkDoorLocked", 0.5f);
		}
		
		private void Update()
		{
			if (isMovingLever)
			{
				// The lever turns 60 degrees per second and reaches 45 in about 0.75 seconds, and
				// only then does the door start rising.
				leverRot += 60 * Time.deltaTime;
				LeverTransform.localEulerAngles = new Vector3(LeverTransform.localEulerAngles.x, LeverTransform.localEulerAngles.y, leverRot);
				
				if (leverRot >= 45)
				{
					isMovingLever = false;
					isMovingDoor = true;
				}
			}
			
			if (isMovingDoor)
			{
				Vector3 v = DoorTransform.localPosition;
				// Rises 3 units per second and stops within 0.1 of DoorYFinalPos, where
				// setDoorFinalPos snaps it exactly.
				v.y += 3 * Time.deltaTime;
				DoorTransform.localPosition = v;
				if (DoorTransform.localPosition.y >= DoorYFinalPos - 0.1f)
				{
					isMovingDoor = false;
					setDoorFinalPos();
					profileManager.UnlockDoor((int)Door);
					Welmerio_SystemStates.Instance.SetPlayingState();
					Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
					
					// The Subterrain2andFloorLeverDoor object is destroyed by stopMusicDoor
					// instead, 22 seconds after the pull.
					if (Door != DoorId.Subterrain2andFloorLeverDoor)
					{
						Destroy(gameObject, 2f);
					}
				}
			}
		}
		
		private void checkDoorLocked()
		{
			profileManager = Welmerio_ProfileManager.Instance;
			
			if (!profileManager.CheckLockedDoor((int)Door))
			{
				setDoorFinalPos();
				Destroy(gameObject);
			}
		}
		
		/// <summary>
		/// Enter and Stay run the same checks, so a press counts both on arrival and while standing
		/// in the trigger.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
			{
				return;
			}
			
			if (!profileManager.CheckLockedDoor((int)Door))
			{
				return;
			}
			
			if (rw_Player == null)
			{
				rw_Player = ReInput.players.GetPlayer(0);
			}
			if (rw_Player == null)
			{
				return;
			}
			
			if (canInteract && other.tag == "Player" && rw_Player.GetButtonDown("Interact") 
			    && isPlayerFacing())
			{
				// Cleared before the delayed prompt, so further presses during the quarter-second
				// wait start no second prompt.
				canInteract = false;
				StartCoroutine(waitToAsk());
			}
		}
		
		private void OnTriggerStay(Collider other)
		{
			if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
			{
				return;
			}
			
			if (!profileManager.CheckLockedDoor((int)Door))
			{
				return;
			}
			
			if (rw_Player == null)
			{
				rw_Player = ReInput.players.GetPlayer(0);
			}
			if (rw_Player == null)
			{
				return;
			}
			
			if (canInteract && other.tag == "Player" && rw_Player.GetButtonDown("Interact") 
			    && isPlayerFacing())
			{
				canInteract = false;
				StartCoroutine(waitToAsk());
			}
		}

		private void setDoorFinalPos()
		{
			// Also blocks further pulls once the door is open.
			canInteract = false;
			Vector3 v = DoorTransform.localPosition;
			v.y = DoorYFinalPos;
			DoorTransform.localPosition = v;
			LeverTransform.localEulerAngles = new Vector3(LeverTransform.localEulerAngles.x, LeverTransform.localEulerAngles.y, 45);
		}

		private bool isPlayerFacing()
		{
			Vector3 direction = _scTransform.position - Welmerio_PlayerControl.Instance.PComponents.PTransform.position;
			float angle = Vector3.Angle(direction, Welmerio_PlayerControl.Instance.PComponents.PTransform.forward);
			
			if (angle < 85f)
			{
				return true;
			}

			return false;
		}

		public void PullLever(bool v)
		{
			if (v)
			{
				canInteract = false;
				isMovingLever = true;
				
				AkSoundEngine.PostEvent("play_sx_env_door_stone_open", DoorTransform.gameObject);
				if (Door == DoorId.Subterrain2andFloorLeverDoor)
				{
					AkSoundEngine.PostEvent("play_mx_subterrain_sti_elevator_room_door_open", DoorTransform.gameObject);
					Invoke("stopMusicDoor", 22f);
				}
			}
			else
			{
				// A no answer allows another pull and returns to play after the same
				// quarter-second delay.
				canInteract = true;
				isMovingDoor = false;
				StartCoroutine(waitToIdle());
			}
		}

		private IEnumerator waitToIdle()
		{
			yield return whf;
			Welmerio_SystemStates.Instance.SetPlayingState();
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff(true);
		}

		private IEnumerator waitToAsk()
		{
			yield return whf;
			
			string l_sv = null;
			l_sv = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.PullLever;
			Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Question);
			Welmerio_YesOrNoPrompt.Instance.ShowQuestion(l_sv, gameObject, "PullLever");
			Welmerio_PlayerControl.Instance.RenderPlayerOnOff(false);
			Welmerio_PlayerControl.Instance.PComponents.Camera.GoToPosition(CameraPosition);
			Welmerio_PlayerControl.Instance.PComponents.Camera.SetDOFSettings(7f, 0.1f);
		}
		
		private void stopMusicDoor()
		{
			AkSoundEngine.PostEvent("stop_mx_subterrain_sti_elevator_room_door_open", DoorTransform.gameObject);
			Destroy(gameObject, 2f);
		}
	}
}
