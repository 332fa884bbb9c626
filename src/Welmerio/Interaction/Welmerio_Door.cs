/*
 * Drives a hinged door through a closed, opening, open and closing cycle each frame, swinging a
 * pivot transform and posting sound events as it goes. Trigger callbacks track Player- and
 * Enemy-tagged colliders nearby. The player side is handed to the player control, so the player's
 * own input can call OpenDoor, while an enemy that is close and facing the door opens it directly.
 * Lock and open state live in the profile manager, keyed by the door id cast to int. Once open,
 * the door closes by itself after TimeBeforeClosing seconds with nobody in the trigger.
 */
using UnityEngine;
using Welmerio.IGUI;
using Welmerio.Player;
using Welmerio.System;
namespace Welmerio.Interaction
{
	[RequireComponent(typeof(BoxCollider))]
	public class Welmerio_Door : MonoBehaviour
	{
		public enum DoorStates
		{
			IsOpening,
			IsOpen,
			IsClosing,
			IsClosed
		}
		
		public enum LockMode
		{
			None,
			Glyph,
			Key
		}
		
		public enum LockedMessageType
		{
			GenericIsLocked,
			GenericIsLockedNeedKey,
			GuestRoomIsBlockedByChains,
			GreenHouseIsBlockedByChains,
			ShackHouseIsLocked
		}

		/// <summary>
		/// Reads the profile on every access; it is false when no profile manager or current
		/// profile is loaded, so the door then acts unlocked.
		/// </summary>
		public bool IsLocked
		{
			get { return isDoorLocked(); }
		}

		[HideInInspector]
		public GameObject DoorGO;

		[Header("Door options")]
		public DoorId DoorID;
		public DoorStates CurrentState;
		public LockMode LockedBy;
		public LockedMessageType LockedMessage;
		public Welmerio_Object.Id UnlockKey;

		[Header("Door Objects")]
		public Transform HandlerPosition;
		public Transform DoorPivot;
		public Transform DoorCenter;

		public float MaxOpenAngle;
		public float AngleVelocity;
		public float TimeBeforeClosing;
		[Header("Door Values")]
		public float MaxDistance = 1.4f;
		public float ClosedSoundOffset = 0.2f;
		
		public bool IsJammed = false;
		
		/// <summary>
		/// Closing snaps shut once the pivot's quaternion y component falls to this value, which is
		/// about 7 degrees of swing for a pure y rotation.
		/// </summary>
		private float offset = 0.06f;
		private Transform enemyTransform;
		private Transform doorTransform;
		private Welmerio_ProfileManager _profile;
		private Welmerio_PlayerControl _player;
		/// <summary>
		/// Swing direction, +1 or -1, set in OpenDoor and negated when closing starts, so the door
		/// retraces its path.
		/// </summary>
		private int clockWise;
		private float time;
		/// <summary>
		/// Euler y the swing started from, 0 or 360, so the distance swung can be measured even
		/// though Unity wraps euler angles into 0 to 360.
		/// </summary>
		private float eulerFactor;
		private bool isPlayerInside;
		private bool isEnemyInside;
		private BoxCollider bxc;
		/// <summary>
		/// Lets each close sound be posted once per closing; it is reset while the door is open.
		/// </summary>
		private bool closedSound;
		private bool stopInteraction = false;
		private bool canPlayVoSFX = false;
		private bool hasPlayedVoSFX = false;
		
		private void Start()
		{
			DoorGO = gameObject;
			doorTransform = transform;
			_profile = Welmerio_ProfileManager.Instance;
			bxc = gameObject.GetComponent<BoxCollider>();
			bxc.isTrigger = true;
			
			_player = Welmerio_PlayerControl.Instance;

			CurrentState = DoorStates.IsClosed;

			Invoke("checkKeepOpen", 0.2f);
		}

		/// <summary>
		/// Acts only on HouseBasementSub: if the profile has it locked it is unlocked, and if the
		/// profile records it as left open it is set to MaxOpenAngle and frozen there.
		/// </summary>
		private void checkKeepOpen()
		{
			if (DoorID == DoorId.HouseBasementSub && _profile.CheckLockedDoor((int)DoorID))
			{
				_profile.UnlockDoor((int)DoorID);
			}
			
			if (DoorID == DoorId.HouseBasementSub && _profile.CurrentProfile.HouseBasementSubDoorIsOpen)
			{
				DoorPivot.localEulerAngles = new Vector3(DoorPivot.localEulerAngles.x, MaxOpenAngle, DoorPivot.localEulerAngles.z);
				CurrentState = DoorStates.IsOpen;
				stopInteraction = true;
			}
		}

		private void Update()
		{
			if (_player == null)
			{
				_player = Welmerio_PlayerControl.Instance;
			}
			openCloseDoor();
			checkEnemy();
		}
		
		/// <summary>
		/// A closed door opens for an enemy that is in the trigger, within MaxDistance and facing
		/// it, unless the door is locked or jammed.
		/// </summary>
		private void checkEnemy()
		{
			if (IsLocked || IsJammed)
			{
				return;
			}

			if (enemyTransform == null)
			{
				return;
			}

			if (CurrentState == DoorStates.IsClosed && isEnemyInside && IsEnemyFacingDoor(doorTransform) && 
				Vector3.Distance(enemyTransform.position, doorTransform.position) <= MaxDistance)
			{
				OpenDoor(enemyTransform);
			}
		}

		/// <summary>
		/// True when the angle between the enemy's forward and the direction to target is under 95
		/// degrees, so slightly past side-on still counts; false with no enemy tracked or a jammed
		/// door.
		/// </summary>
		public bool IsEnemyFacingDoor(Transform target)
		{
			if (enemyTransform == null || IsJammed)
			{
				return false;
			}

			Vector3 direction = target.position - enemyTransform.position;
			float angle = Vector3.Angle(direction, enemyTransform.forward);
			
			if (angle < 95f)
			{
				return true;
			}
			return false;
		}
		
		public void OnTriggerEnter(Collider other)
		{
			// Registers this door with the player so the player's input can open it; OnTriggerStay
			// repeats the registration every physics step.
			if(other.tag == "Player")
			{
				isPlayerInside = true;
				_player.PStates.CanOpenDoor = true;
				_player.PActions.SetDoorToOpen(this);
				CanOpenDoor();
			}
			
			// Only OnTriggerEnter stores the enemy transform; OnTriggerStay sets the flag alone,
			// and exit clears both.
			if(other.tag == "Enemy")
			{
				isEnemyInside = true;
				enemyTransform = other.transform;
			}
		}

		public void OnTriggerStay(Collider other)
		{
			if(other.tag == "Player")
			{
				isPlayerInside = true;
				_player.PStates.CanOpenDoor = true;
				_player.PActions.SetDoorToOpen(this);
			}
			
			if(other.tag == "Enemy")
			{
				isEnemyInside = true;
			}
		}

		public void OnTriggerExit(Collider in_other)
		{
			if (in_other.tag == "Player")
			{
				isPlayerInside = false;
				_player.PStates.CanOpenDoor = false;
				_player.PActions.SetDoorToOpen(null);
			}
			
			if(in_other.tag == "Enemy")
			{
				enemyTransform = null;
				isEnemyInside = false;
			}			
		}

		private void openCloseDoor() 
		{
			if (stopInteraction || IsJammed)
			{
				return;
			}
			
			// The three state blocks run in order within one frame, so a door that reaches IsOpen
			// here is handled by the open block in the same call.
			if (CurrentState == DoorStates.IsOpening)
			{
				RotateDoor();
				
				// Example with MaxOpenAngle 90 and clockWise -1: y reads 359, 358 and so on, so |y
				// - 360| reaches 90 at y 270, and the snap writes -90, the same pose.
				if (Mathf.Abs(DoorPivot.localEulerAngles.y - eulerFactor) >= MaxOpenAngle)
				{
					DoorPivot.localEulerAngles = new Vector3(DoorPivot.localEulerAngles.x, clockWise * MaxOpenAngle, DoorPivot.localEulerAngles.z);
					CurrentState = DoorStates.IsOpen;
					time = 0;
				}
			}
			
			if (CurrentState == DoorStates.IsOpen)
			{
				closedSound = false;
				
				// The close countdown only runs while nobody is in the trigger; anyone inside
				// restarts it.
				if (!isPlayerInside && !isEnemyInside)
				{
					time += Time.deltaTime;
				}
				else
				{
					time = 0;
				}
				
				if(time >= TimeBeforeClosing)
				{
					// This door never swings shut; the profile flag lets checkKeepOpen put it back
					// open.
					if (DoorID == DoorId.HouseBasementSub)
					{
						stopInteraction = true;
						_profile.CurrentProfile.HouseBasementSubDoorIsOpen = true;
					}
					else
					{
						clockWise = -1 * clockWise;
						CurrentState = DoorStates.IsClosing;
					}
				}
			}
			
			if (CurrentState == DoorStates.IsClosing)
			{
				RotateDoor();
				// Quaternion y component, not degrees: for a rotation about y alone it is the sine
				// of half the angle, so ClosedSoundOffset 0.2 is about 23 degrees.
				float angle = Mathf.Abs(DoorPivot.localRotation.y);
				
				if(angle <= offset)
				{
					DoorPivot.localEulerAngles = new Vector3(DoorPivot.localEulerAngles.x, 0, DoorPivot.localEulerAngles.z);
					CurrentState = DoorStates.IsClosed;

					_profile.SetDoorOpen((int)DoorID, false);
				}
				
				// The greenhouse door posts its metal close sound as soon as closing begins, and
				// setting closedSound also skips the wood and basement sounds below.
				if (DoorID == DoorId.OutsideGreenHouseDoor && !closedSound)
				{
					closedSound = true;
					AkSoundEngine.PostEvent("play_sx_env_door_metal_light_close", gameObject);
				}
				
				if(angle <= ClosedSoundOffset && !closedSound)
				{
					closedSound = true;
					if (DoorID == DoorId.HouseBasement)
					{
						AkSoundEngine.PostEvent("play_sx_env_door_basement_close", gameObject);
					}
					else
					{
						AkSoundEngine.PostEvent("play_sx_env_door_wood_close", gameObject);
					}
				}
			}
		}
		
		private void RotateDoor()
		{
			Vector3 v = DoorPivot.localEulerAngles;
			v.y += clockWise * Time.deltaTime * AngleVelocity;
			DoorPivot.localEulerAngles = v;
		}

		public bool IsTheSameKey(Welmerio_Object.Id t)
		{
			if (t == UnlockKey)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A matching key unlocks the door and is removed from inventory; 0.6 seconds later the
		/// player may open doors again if one is still registered with them.
		/// </summary>
		public void UnlockDoorWithKey(Welmerio_Object.Id t)
		{
			if (t == UnlockKey)
			{
				UnlockDoor();
				Invoke("delayAllowOpenDoor", 0.6f);
				_profile.SetObjectInventory(t, false);
			}
		}

		/// <summary>
		/// Besides saving the unlock, posts per-door extras: art room music stopped after 3
		/// seconds, the shack achievement, or arming a one-time hello line for the dining room
		/// door.
		/// </summary>
		public void UnlockDoor()
		{
			saveUnlockState();
			AkSoundEngine.PostEvent("play_sx_env_door_wood_unlock", gameObject);

			if (DoorID == DoorId.HouseArtRoom)
			{
				AkSoundEngine.PostEvent("play_mx_house_sti_artdoor", gameObject);
				Invoke("stopArtDoorAudio", 3f);
			}
			
			if (DoorID == DoorId.OutsideShackDoor && Welmerio_Achievements.Instance != null)
			{
				Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.THE_SHACK);
			}
			
			if (DoorID == DoorId.HouseDinningRoom)
			{
				canPlayVoSFX = true;
			}
		}

		/// <summary>
		/// Checks that someone is in the trigger, it is fully closed, and the player faces it
		/// within MaxDistance; a jammed door passes, so the player's OpenDoor can say it will
		/// never open. The call in OnTriggerEnter ignores the returned value.
		/// </summary>
		public bool CanOpenDoor()
		{
			if (!isPlayerInside && !isEnemyInside)
			{
				return false;
			}
			if (CurrentState != DoorStates.IsClosed || !_player.IsPlayerFacingObject(doorTransform))
			{
				return false;
			}
			if (_player.DistanceFromPlayer(doorTransform) > MaxDistance)
			{
				return false;
			}
			
			return true;
		}

		[ExposeMethodInEditor]
		public bool OpenDoor(Transform charTransform) 
		{
			if (CurrentState != DoorStates.IsClosed)
			{
				return false;
			}
			
			CurrentState = DoorStates.IsOpening;
			
			// A character whose forward points against the door's forward swings it positive from
			// 0; otherwise it swings negative from 360.
			if (Vector3.Dot(doorTransform.forward, charTransform.forward) < 0)
			{
				clockWise = 1;
				eulerFactor = 0;
			}
			else
			{
				eulerFactor = 360;
				clockWise = -1;
			}
			
			if (DoorID == DoorId.HouseBasement)
			{
				AkSoundEngine.PostEvent("play_sx_env_door_basement_open", gameObject);
			}
			else if (DoorID == DoorId.OutsideGreenHouseDoor)
			{
				AkSoundEngine.PostEvent("play_sx_env_door_metal_light_open", gameObject);
			}
			else
			{
				AkSoundEngine.PostEvent("play_sx_env_door_wood_open", gameObject);
			}
			
			// Marks the door open in the profile; closing sets this back to false once the door is
			// shut.
			_profile.SetDoorOpen((int)DoorID, true);
			

			// The hello line plays once, one second after the first opening in the D_House scene
			// that follows the dining room unlock.
			if (canPlayVoSFX && !hasPlayedVoSFX && Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.D_House)
			{
				hasPlayedVoSFX = true;
				Invoke("playHelloSFX", 1f);
			}

			return true;
		}

		public void CheckIfIsLocked()
		{
			isDoorLocked();
		}

		/// <summary>
		/// Only key-locked doors can report having their key; false without a loaded profile.
		/// </summary>
		public bool CheckIfHasTheKey()
		{
			if (LockedBy != LockMode.Key)
			{
				return false;
			}

			if (_profile != null && _profile.CurrentProfile != null)
			{
				return _profile.HasKey(UnlockKey);
			}
			else
			{
				return false;
			}
		}

		private void saveUnlockState()
		{
			if (_profile != null && _profile.CurrentProfile != null)
			{
				_profile.UnlockDoor((int)DoorID);
			}
		}

		private bool isDoorLocked()
		{
			if (_profile != null && _profile.CurrentProfile != null)
			{
				return _profile.CheckLockedDoor((int)DoorID);
			}

			return false;
		}

		private void delayAllowOpenDoor()
		{
			if (Welmerio_PlayerControl.Instance.PActions.GetDoorToOpen() != null)
			{
				Welmerio_PlayerControl.Instance.PStates.CanOpenDoor = true;
			}
		}
		
		private void stopArtDoorAudio()
		{
			AkSoundEngine.PostEvent("stop_mx_house_sti_artdoor", gameObject);
		}

		private void playHelloSFX()
		{
			AkSoundEngine.PostEvent("play_vx_alex_wild_hello", Welmerio_PlayerControl.Instance.gameObject);
			Welmerio_HelperMessage.Instance.ShowSubtitle(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.wild_hello_01, 1.7f);
		}
	}
}
