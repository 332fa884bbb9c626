/*
 * Drives one Blue Fairy enemy as a per-frame state machine: patrolling, chasing, attacking,
 * cooldown, searching and stun, plus a final state on death. Update runs the handler for the
 * current state id, and animator events, trigger hits and ReceiveDamage feed into the same shared
 * flags and timers. Coroutines started on the owning AI object handle the respawn intro, delayed
 * state changes, stun and idle sounds, the hug attack, the death reward with its dissolve, and the
 * tale voice-over. Counters on the player profile carry respawns, tale progress and the resume
 * point across encounters. Init must run before Start, because Start launches the respawn
 * coroutine that reads the cached colliders and rigidbody.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Welmerio;
using Welmerio.AI;
using Welmerio.Common;
using Welmerio.Player;
using Welmerio.Interaction;

using Welmerio.IGUI;
using Welmerio.VoiceOver;
using Welmerio.System;

namespace GARVALIX.Scheme.Base.Brain
{
	public class GARVALIX_BrainBlueFairy : GARVALIX_Brain
	{
		/// <summary>
		/// Each respawn value's ordinal is written to the animator as RespawnId, except InPieces,
		/// which uses its own bool.
		/// </summary>
		public enum Respawns { BangingHead, NursingBaby, LookingAtVoid, Normal, Ambush, InPieces };
		/// <summary>
		/// Attack ordinals are written to the animator as AttackId, and lastAttackSelected is
		/// compared against them to pick the slap damage and sound.
		/// </summary>
		public enum Attacks { LongSlap, LongAndShortSlap, MortalHug, CeilingAmbush };
		/// <summary>
		/// Cooldown ordinals become CooldownId; applyStunDelayed maps 0, 1 and 2 to the weeping,
		/// combing and arm-scratching idle sounds.
		/// </summary>
		public enum Cooldowns { Normal, CombingHair, ScratchingArms };
		/// <summary>
		/// Compared by ordinal with Welmerio_Damage.GlyphId. Only Death lowers health, Blood makes
		/// Death hits stronger, Gate slows the animator and Light can stun.
		/// </summary>
		public enum GlyphsIds { Light, Life, Death, Gate, Blood, Sun, Moon, Darkness };

		/// <summary>
		/// Chooses the intro pose, whether the rigidbody stays kinematic during the intro, and how
		/// respawnState leaves the initial state.
		/// </summary>
		[Header("Startup Respawn")]
		public Respawns RespawnMode = Respawns.Normal;

		/// <summary>
		/// Child transform names looked up in Init; in InPieces mode those limbs are hidden and
		/// destroyed during the respawn.
		/// </summary>
		[Header("Body parts to hide if InPieces Respawn")]
		public string LefmArm = "sk_BF_L_UpperArm";
		public string RightLeg = "sk_BF_R_Thigh";

		/// <summary>
		/// Pools read by getRandomAttack and getRandomCooldown each time a new attack is chosen
		/// while chasing.
		/// </summary>
		public Attacks[] RandomAttacks;
		public Cooldowns[] RandomCooldown;

		/// <summary>
		/// The search picks random points in a square that extends this radius on x and z around
		/// the search centre, and returns to patrol once SearchingTimeout seconds have passed.
		/// </summary>
		[Header("Searching State")]
		public float SearchAreaRadius = 8.0f;
		public float SearchingTimeout = 15.0f;
		
		/// <summary>
		/// Distances are compared with the sensor distance to the target. Anticipation starts
		/// inside AnticipationRadius, the attack starts inside AttackRadius, and a hug only lands
		/// inside HugAttackRadius.
		/// </summary>
		[Header("Attacking State")]
		public float AmbushAttackRadius = 5.0f;
		public float HugAttackRadius = 2.0f;
		public float AnticipationRadius = 8.0f;
		public float AttackRadius = 2.0f;
		public float NextAttackDelay = 2.0f;

		/// <summary>
		/// Seconds spent playing the patrol-point action before heading to the next waypoint.
		/// </summary>
		[Header("Patrol State")]
		public float PatrolStopPointDelay = 10.0f;
		
		/// <summary>
		/// Looked up by glyph id in getDamage; Duration, Animation and StunAnimation drive the hit
		/// reaction and stun timing.
		/// </summary>
		[Header("Damage Effects Duration")]
		[SerializeField]
		public Damages[] Damage;

		/// <summary>
		/// State ids are filled in by the base brain through the State attribute; until then each
		/// is 0, so they only tell states apart once assigned.
		/// </summary>
		[HideInInspector]
		[State(StateAttribute.StateColor.White, "Patrolling State")]
		public int PatrollingStateId = 0;
		
		[HideInInspector]
		[State(StateAttribute.StateColor.White, "Chasing State")]
		public int ChasingStateId = 0;

		[HideInInspector]
		[State(StateAttribute.StateColor.White, "Attacking State")]
		public int AttackingStateId = 0;

		[HideInInspector]
		[State(StateAttribute.StateColor.White, "Cooldown State")]
		public int CooldownStateId = 0;

		[HideInInspector]
		[State(StateAttribute.StateColor.White, "Searching State")]
		public int SearchingStateId = 0;
		
		[HideInInspector]
		[State(StateAttribute.StateColor.White, "Stun State")]
		public int StunStateId = 0;

		/// <summary>
		/// Index of the float variable holding health, read and written through GetFloatVariable
		/// and UpdateVariable in ReceiveDamage.
		/// </summary>
		[HideInInspector]
		[Variable(global::GARVALIX.Scheme.Variable.GARVALIX_VarType.Of.Float, "AI Health", true)]
		public int HealthVariable = -1;

		// Glyph Gate: AnimationSpeed 0.2f;

		Vector3 _searchAreaCenter = Vector3.zero;

		/// <summary>
		/// Value -1 means no waypoint is chosen, so patrolState starts at the nearest point.
		/// Leaving patrol or respawning resets it to -1.
		/// </summary>
		int waypointIndex = -1;

		/// <summary>
		/// Cleared the first time respawnState acts on the target, so the exit coroutine is started
		/// only once.
		/// </summary>
		bool updateRespawnState = true;

		WaitForEndOfFrame wframe = new WaitForEndOfFrame();

		WaitForSeconds sevenSeconds = new WaitForSeconds(7.0f);
		WaitForSeconds threeAndHalfSeconds = new WaitForSeconds(3.5f);
				
		Collider _aiCollider;

		/// <summary>
		/// Capsule dimensions that Die copies onto the AI collider so the body's collision shape
		/// fits the death pose.
		/// </summary>
		[System.Serializable]
		public class BFCollider
		{
			public Vector3 Center;
			public float Radius;
			public float Height;			
		}

		public BFCollider DeathCollider;

		/// <summary>
		/// Shown or granted by GiveRewardAndDissolve after the death delay.
		/// </summary>
		[Header("Reward")]
		public GameObject Reward_UI3D;
		public Welmerio_Object.Id Reward_ID;

		public GARVALIX_BrainBlueFairy()
		{
		}

		/// <summary>
		/// Caches the limbs to remove for InPieces, the main collider and the search centre, then
		/// sets the ragdoll bones kinematic so animation drives the body while the main collider
		/// stays enabled.
		/// </summary>
		public override void Init(GARVALIX _ai)
		{
			base.Init(_ai);

			if(RespawnMode == Respawns.InPieces)
			{
				hideInPiecesRespawn = new GameObject[2];

				Transform[] pieces = _baseAI.FindChildTransforms(new string[]{ LefmArm, RightLeg });

				// The limbs are kept only if both names resolve; otherwise the array stays with
				// null entries.
				if(pieces != null && pieces.Length > 1)
				{
					hideInPiecesRespawn[0] = pieces[0].gameObject;
					hideInPiecesRespawn[1] = pieces[1].gameObject;
					pieces = null;
				}
			}
			
			m_playedEncounter = false;
			house_amb_bf_drone_played = false;

			_aiCollider = _baseAI.AIGameObject.GetComponent<Collider>();

			_searchAreaCenter = _baseAI.AiTransform.position;

			ragDollActivation(_baseAI.AiTransform, true);
		}
				
		/// <summary>
		/// Must follow Init; the respawn coroutine runs on the AI's MonoBehaviour because this
		/// brain is not a component.
		/// </summary>
		public override void Start()
		{
			Active = true;
			
			_searchAreaRadius = SearchAreaRadius;

			_baseAI.StartCoroutine(DelayedRespawn());
		}

		int lastRandomVo = -1;

		/// <summary>
		/// Counts the respawn on the profile first; that count later scales slap damage and decides
		/// whether attacks are randomised.
		/// </summary>
		public IEnumerator DelayedRespawn()
		{
			Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyRespawns++;

			yield return new WaitForSeconds(1.0f);
			
			// NursingBaby and Ambush fall to the else branch and keep a kinematic body during the
			// intro pose.
			if(RespawnMode == Respawns.InPieces || RespawnMode == Respawns.BangingHead || RespawnMode == Respawns.Normal || RespawnMode == Respawns.LookingAtVoid || RespawnMode == Respawns.InPieces)
			{
				_baseAI.AiRigidBody.isKinematic = false;
			}
			else
			{
				_baseAI.AiRigidBody.isKinematic = true;
			}

			// InPieces uses its own animator bool, so the RespawnId/Respawn trigger path is
			// skipped for it.
			if(RespawnMode == Respawns.InPieces)
			{
				if(hideInPiecesRespawn != null && hideInPiecesRespawn.Length > 1)
				{
					hideInPiecesRespawn[0].SetActive(false);
					hideInPiecesRespawn[1].SetActive(false);

					GameObject.Destroy(hideInPiecesRespawn[0]);
					GameObject.Destroy(hideInPiecesRespawn[1]);
				}

				_baseAI.AIAnimator.SetBool("InPieces", true);
			}
			else
			{
				_baseAI.AIAnimator.SetInteger("RespawnId", (int)RespawnMode);
				_baseAI.AIAnimator.SetTrigger("Respawn");
			}

			// The short wait lets the animator enter the respawn pose before the body is snapped
			// to the spawn point.
			yield return new WaitForSeconds(0.2f);
			
			_baseAI.AiTransform.position = _baseAI.RespawnPoint.position;
			_baseAI.AiTransform.rotation = _baseAI.RespawnPoint.rotation;

			// Renderers are collected here for the dissolve that runs at the end of
			// GiveRewardAndDissolve.
			dissolver = _baseAI.FindChildRenderer();

			// Only the nursing pose tells a tale; the other modes start the weeping loop, which
			// onStateChanged stops on death.
			if(RespawnMode == Respawns.NursingBaby)
			{
				startTale();
			}
			else
			{
				AkSoundEngine.PostEvent("play_vx_bluefairy_wild_weeping", _baseAI.AIGameObject);
			}
		}

		public override void Stop()
		{
			Active = false;
		}

		/// <summary>
		/// Runs every frame from the owner and stops early if the brain is inactive, the player is
		/// dead, the brain is in the final state, or the game is not in Playing.
		/// </summary>
		public override void Update()
		{
			if(!Active) return;
			
			if(_baseAI.Player.PStates.IsDead) return;
			
			// Reaching the final state deactivates the brain and restores any slowed animator
			// speed.
			if(CurrentState == FinalStateId)
			{
				if(Active) Stop();

				if(_baseAI.AIAnimator.speed < 1.0f) _baseAI.AIAnimator.speed = 1.0f;

				return;		
			}
			
			if(Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
			{
				return;
			}
			
			// Runs before the state handlers so that a stun ending or a Gate slowdown takes effect
			// this frame.
			checkDamageEffectDuration();

			// Sight is polled only in patrol, search and any other unlisted state; combat and stun
			// states manage their own exits.
			if(CurrentState != ChasingStateId && CurrentState != AttackingStateId && CurrentState != CooldownStateId && CurrentState != InitialStateId &&
				CurrentState != StunStateId)
			{
				checkIfInSight();
			}
			
			// A zero target position is treated as having no target. The distance then comes from
			// the mover's own destination instead.
			if(_baseAI.Sensor.GetTargetPosition() != Vector3.zero)
			{
				_moveDistanceFromTarget = _baseAI.Sensor.GetTargetDistance();
				
				if(CurrentState == ChasingStateId || CurrentState == AttackingStateId)
				{
					// Actualiza el destino constantemente
					_baseAI.Movement.SetDestination(_baseAI.Sensor.GetTargetPosition());
				}
			}
			else
			{
				_moveDistanceFromTarget = _baseAI.Movement.GetDistanceFromTarget();
			}
			
			// Animator IsChasing
			if(CurrentState != ChasingStateId && CurrentState != AttackingStateId && CurrentState != CooldownStateId && _baseAI.AIAnimator != null)
			{
				if(_baseAI.AIAnimator.GetBool("IsChasing"))
				{
					_baseAI.AIAnimator.SetBool("IsChasing", false);
				}
			}

			// Exactly one handler runs per frame; the stun state has no handler, so its timing is
			// left to the coroutines.
			if(CurrentState == InitialStateId) respawnState();
			else if(CurrentState == PatrollingStateId) patrolState();
			else if(CurrentState == ChasingStateId) chasingState();
			else if(CurrentState == AttackingStateId) attackingState();
			else if(CurrentState == CooldownStateId) cooldownState();
			else if(CurrentState == SearchingStateId) searchingState();
		}

		float lookWeight = 0.0f;

		/// <summary>
		/// Head look-at toward the player's head. It only aims when the player is in sight and in
		/// front: a dot above 0.6 is an angle under about 53 degrees.
		/// </summary>
		public override void OnAnimatorIK(int layer)
		{
			// When inactive, the weight is zeroed once and the look-at is switched off entirely.
			if(!Active)
			{
				if(lookWeight > 0.0f)
				{
					lookWeight = 0.0f;
					_baseAI.AIAnimator.SetLookAtWeight(0, 0, 0);
				}

				return;
			}
			
			// The intro and the InPieces mode never aim the head.
			if(_baseAI.Sensor != null && _baseAI.Player != null && CurrentState != InitialStateId && RespawnMode != Respawns.InPieces)
			{
				if(_baseAI.Sensor.IsTargetInSight() && _baseAI.Sensor.GetTargetPosition() != Vector3.zero)
				{
					float dot = Vector3.Dot(_baseAI.AiTransform.forward, (_baseAI.Player.PComponents.Head.position - _baseAI.AiTransform.position).normalized);

					if(dot > 0.6f)
					{
						_baseAI.AIAnimator.SetLookAtPosition(_baseAI.Player.PComponents.Head.position);
						lookWeight = calculateWeight(lookWeight, true, 1.1f);
					}
					else
					{
						lookWeight = calculateWeight(lookWeight, false, 2.0f);
					}
				}
				else
				{
					lookWeight = calculateWeight(lookWeight, false, 2.0f);
				}
			}
			else
			{
				lookWeight = calculateWeight(lookWeight, false, 2.0f);
			}

			// The body weight is zero and the head weight 0.75, so only the head turns.
			_baseAI.AIAnimator.SetLookAtWeight(lookWeight, 0, 0.75f);
		}
		
		/// <summary>
		/// Set by the ArmAttack animation event and consumed by slapArmAttack, so each swing can
		/// damage the player only once.
		/// </summary>
		bool acceptArmTriggerEvent = false;
		
		int lastAttackSelected = 0;

		/// <summary>
		/// Animation events only count while the game is in Playing. The hug events apply damage in
		/// three stages: 50, then 50, then 85, for 185 in total.
		/// </summary>
		public override void OnAnimatorEventReceived(string eventId)
		{
			if(Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing) return;

			if(eventId == "ArmAttack" && CurrentState != FinalStateId)
			{
				acceptArmTriggerEvent = true;
				
				AkSoundEngine.PostEvent("play_sx_npc_bluefairy_attack", _baseAI.AIGameObject);
			}

			// At the hug contact frame the hug lands only if the target is seen, closer than
			// HugAttackRadius and faced; otherwise MissedAttack routes the animation to its miss
			// branch.
			if(eventId == "HugStart" && CurrentState == AttackingStateId)
			{
				if(!_baseAI.Sensor.IsTargetInSight())
				{
					_baseAI.AIAnimator.SetBool("MissedAttack", true);
				}
				else
				{
					if(_moveDistanceFromTarget < HugAttackRadius && isFacingTarget(_baseAI.Player.PComponents.PTransform))
					{
						hugPlayer();
					}
					else
					{
						_baseAI.AIAnimator.SetBool("MissedAttack", true);
					}
				}
			}

			if(eventId == "HugFirstHit")
			{
				hugDamage();				
			}
			
			if(eventId == "HugtHit")
			{
				hugDamage(1);
			}
			
			if(eventId == "HugEnd")
			{
				hugDamage(2);
			}
			
			if(eventId == "swayback")
			{	
				AkSoundEngine.PostEvent("play_sx_npc_enemy_bluefairy_headbang_swayback", _baseAI.AIGameObject);
			}
			
			if(eventId == "swayforward")
			{	
				AkSoundEngine.PostEvent("play_sx_npc_enemy_bluefairy_headbang_swayforward", _baseAI.AIGameObject);
			}
		}

		// ------------------------------------------ STATAES BEHAVIOR -------------------------------------------

		void checkIfInSight()
		{
			// Seeing the target starts the two music beds once per sighting and switches to
			// chasing. Losing sight outside patrol clears the waypoint so patrol restarts from the
			// nearest point, and stops the drone.
			if(_baseAI.Sensor.IsTargetInSight())
			{
				if(!house_amb_bf_drone_played)
				{
					AkSoundEngine.PostEvent("play_mx_house_amb_bf_drone", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);

					house_amb_bf_drone_played = true;
				}
				
				if(!universal_amb_shepardstone_played)
				{
					AkSoundEngine.PostEvent("play_mx_universal_amb_shepardstone", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);

					universal_amb_shepardstone_played = true;
				}

				ChangeState(ChasingStateId);

				_baseAI.Movement.SetDestination(_baseAI.Sensor.GetTargetPosition());
			}
			else
			{
				if(CurrentState != PatrollingStateId)
				{
					waypointIndex = -1;
	
					if(house_amb_bf_drone_played)
					{
						AkSoundEngine.PostEvent("stop_mx_house_amb_bf_drone", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);

						house_amb_bf_drone_played = false;
					}
				}
			}
		}

		void respawnState()
		{
			// After the first reaction to the target this handler does nothing; the started
			// coroutine moves the state on.
			if(!updateRespawnState) return;

			waypointIndex = -1;
			
			// Zeroes the search, attack and patrol-point timers.
			resetTimers();
			
			if(_baseAI.Sensor.IsTargetInSight())
			{
				switch(RespawnMode)
				{
					case Respawns.Normal:
						updateRespawnState = false;
						_baseAI.StartCoroutine(StartChasingDelayed(0.12f));
						break;
						
					case Respawns.BangingHead:
						updateRespawnState = false;
						_baseAI.StartCoroutine(StartChasingDelayed(0.12f));
						break;
						
					case Respawns.LookingAtVoid:
						updateRespawnState = false;
						_baseAI.StartCoroutine(StartChasingDelayed(0.12f));
						break;
						
					// Ambush waits until the target comes within AmbushAttackRadius, or until
					// damage triggers LeaveAmbushDelayed.
					case Respawns.Ambush:
						if(_baseAI.Sensor.GetTargetDistance() <= AmbushAttackRadius)
						{
							leaveAmbush();
						}
						break;
						
					// Interrupting the tale makes playTaleSequence save its position; the stop
					// event matches the tale index, 0 or 1, that is playing.
					case Respawns.NursingBaby:
						taleInterrupted = true;
						
						Welmerio_HelperMessage.Instance.KillSubtitle();

						if(Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTale == 0)
						{
							AkSoundEngine.PostEvent("stop_all_vx_ingame_05", _baseAI.AIGameObject);
						}
						
						if(Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTale == 1)
						{
							AkSoundEngine.PostEvent("stop_all_vx_ingame_06", _baseAI.AIGameObject);
						}

						updateRespawnState = false;
						_baseAI.StartCoroutine(StartChasingDelayed(0.6f));
						break;
						
					case Respawns.InPieces:
						updateRespawnState = false;
						_baseAI.StartCoroutine(StartChasingDelayed(0.01f));
						break;
				}
			}
		}

		/// <summary>
		/// Static hashes compared with the animator state's tagHash to tell which tagged state is
		/// playing.
		/// </summary>
		static int cooldownHashTag = Animator.StringToHash("Cooldown");
		static int patrolActionHashTag = Animator.StringToHash("PatrolAction");
		static int damageEffectHashTag = Animator.StringToHash("DamageEffect");
		static int armAttackHashTag = Animator.StringToHash("ArmAttack");

		bool m_playedEncounter = false;

		bool m_lostTargetStartedSearch = false;
		bool m_startedPatrol = false;
		bool m_playedRandomPatrolVo = false;

		/// <summary>
		/// Waypoint cycle: walk to a point, wait while the path is analysed or walked, skip
		/// unreachable points, then play the patrol-point action for PatrolStopPointDelay seconds
		/// and move to the next point.
		/// </summary>
		void patrolState()
		{
			// Without its limbs, the InPieces variant does not patrol.
			if(RespawnMode == Respawns.InPieces) return;
			
			if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
			{
				_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
			}
			
			if(_baseAI.PatrolManager == null) return; // No hay patrol points
			
			// The first call picks the nearest point and returns, so the status checks below only
			// see the new destination from the next frame on.
			if(waypointIndex < 0) // Patrol point no definido
			{
				// Seleccione punto de patrol al inicio

				exitPatrolPoint();

				reachedPatrolPoint = false;

				_patrolPointTimer = PatrolStopPointDelay;
				
				waypointIndex = _baseAI.PatrolManager.NearestPoint(_baseAI.AiTransform.position);
				
				_baseAI.Movement.SetDestination(_baseAI.PatrolManager.GetPointPosition(waypointIndex));

				return;
			}
			else if(waypointIndex >= 0 && !reachedPatrolPoint)
			{
				if(_baseAI.Movement.GetDestinationStatus() == global::GARVALIX.Scheme.Base.Movement.GARVALIX_Move.DestinationStatus.Analyzing ||
					_baseAI.Movement.GetDestinationStatus() == global::GARVALIX.Scheme.Base.Movement.GARVALIX_Move.DestinationStatus.InProgress)
				{
					// Sigue caminando
					return;
				}
			}
			
			// An unreachable point is skipped at once by moving to the next index.
			if(waypointIndex >= 0 && !reachedPatrolPoint && _baseAI.Movement.GetDestinationStatus() == global::GARVALIX.Scheme.Base.Movement.GARVALIX_Move.DestinationStatus.Unreachable)
			{
				SetPatrolPoint();

				return;
			}
			else if(waypointIndex >= 0 && !reachedPatrolPoint && _baseAI.Movement.GetDestinationStatus() == global::GARVALIX.Scheme.Base.Movement.GARVALIX_Move.DestinationStatus.Reached && _patrolDestinationTimer <= 0.0f)
			{
				// The arrival trigger waits for the base layer to finish any transition, so it
				// isn't lost mid-blend.
				if(_baseAI.AIAnimator.IsInTransition(0)) return;

				_patrolPointTimer = PatrolStopPointDelay;
				
				reachedPatrolPoint = true;

				_baseAI.AIAnimator.SetTrigger("PatrolPoint");

				m_playedRandomPatrolVo = true;

				playRandomPatrolVO();
			}
			
			if(reachedPatrolPoint)
			{
				if(_patrolPointTimer > 0.0f) _patrolPointTimer -= Time.deltaTime;
				
				if(_patrolPointTimer <= 0.0f)
				{
					// After a new destination is set, a Reached status does not count as arrival
					// for one second.
					_patrolDestinationTimer = 1.0f;

		  			if(_baseAI.AIAnimator.IsInTransition(0)) return;

					_baseAI.AIAnimator.SetTrigger("ExitAction");

					SetPatrolPoint();
				}
			}
			
			if(_patrolDestinationTimer > 0.0f) _patrolDestinationTimer -= Time.deltaTime;
		}

		bool selectedAttack;

		/// <summary>
		/// Each frame in chase: a lost target starts a search; otherwise the next attack is picked
		/// once, IsChasing is set, anticipation is shown within AnticipationRadius, and the attack
		/// state starts within AttackRadius.
		/// </summary>
		void chasingState()
		{
			if(_baseAI.AIAnimator.IsInTransition(0)) return;

			if(RespawnMode != Respawns.InPieces) exitPatrolPoint();
			
			resetTimers();
			
			if(!_baseAI.Sensor.IsTargetInSight())
			{
				lostTargetGoSearch();
				return;
			}
			
			if(RespawnMode == Respawns.InPieces) return;
			
			// selectedAttack is true from this choice until attackingState fires the trigger.
			// AttackId and CooldownId are fixed here for the coming swing and the recovery after
			// it.
			if(!selectedAttack)
			{
				selectedAttack = true;

				lastAttackSelected = getRandomAttack();

				_baseAI.AIAnimator.SetInteger("AttackId", lastAttackSelected);
				_baseAI.AIAnimator.SetInteger("CooldownId", getRandomCooldown());
			}
			
			if(_baseAI.AIAnimator.GetBool("MissedAttack"))
			{
				_baseAI.AIAnimator.SetBool("MissedAttack", false);
			}
			
			if(!_baseAI.AIAnimator.GetBool("IsChasing"))
			{
				_baseAI.AIAnimator.SetBool("IsChasing", true);
			}
			
			// A distance of zero is excluded from both range checks, so an unset distance neither
			// anticipates nor attacks.
			if(_moveDistanceFromTarget > 0.0f && _moveDistanceFromTarget <= AnticipationRadius)
			{
				if(!_baseAI.AIAnimator.GetBool("AnticipateAttack") && !m_isInStun)
				{
					_baseAI.AIAnimator.SetBool("AnticipateAttack", true);
				}
			}
			else
			{
				if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
				{
					_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
				}
			}
			
			if(_moveDistanceFromTarget > 0.0f && _moveDistanceFromTarget <= AttackRadius)
			{
				if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
				{
					_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
				}

				if(Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing ||
					Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.PauseMenu)
				{
					ChangeState(AttackingStateId);
				}
			}
		}
		
		/// <summary>
		/// The timer is reset every frame while attacking, so cooldown counts down from
		/// NextAttackDelay + 1.5 seconds (3.5 with the default 2).
		/// </summary>
		void attackingState()
		{
			_attackTimer = NextAttackDelay + 1.5f;

			if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
			{
				_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
			}

			if(_baseAI.AIAnimator.IsInTransition(0)) return;
			
			// The Attack trigger fires once; clearing selectedAttack stops it from firing again in
			// later frames.
			if(selectedAttack)
			{
				_baseAI.AIAnimator.SetTrigger("Attack");

				selectedAttack = false;
				
				if(lastAttackSelected == (int)Attacks.LongSlap)
				{
					AkSoundEngine.PostEvent("play_sx_npc_enemy_bluefairy_attack_slap_short", _baseAI.AIGameObject);
				}
				else
				{
					AkSoundEngine.PostEvent("play_sx_npc_enemy_bluefairy_attack_slap_long", _baseAI.AIGameObject);
				}
			}
			
			// The state ends when the animator reaches a Cooldown-tagged state. selectedAttack is
			// set again so cooldownState starts the idle stun on its first frame.
			if(_baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0).tagHash == cooldownHashTag)
			{
				selectedAttack = true;

				ChangeState(CooldownStateId);
			}
		}

		void cooldownState() 
		{
			// Runs only on the first cooldown frame. With no damage effect selected, the coroutine
			// plays the idle sound chosen by CooldownId and returns to chasing after 3.5 seconds.
			if(selectedAttack)
			{
				_baseAI.StartCoroutine(applyStunDelayed(false));
			}
			
			selectedAttack = false;

			if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
			{
				_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
			}
			
			if(_baseAI.AIAnimator.GetBool("MissedAttack"))
			{
				_baseAI.AIAnimator.SetBool("MissedAttack", false);
			}
			
			if(_attackTimer > 0.0f)
			{
				_attackTimer -= Time.deltaTime;
			}
			
			// When the timer ends, the cooldown exit trigger fires and the brain searches or
			// chases depending on sight.
			if(_attackTimer <= 0.0f)
			{
				if(_baseAI.AIAnimator.IsInTransition(0)) return;

				_baseAI.AIAnimator.SetTrigger("ExitCooldown");

				if(!_baseAI.Sensor.IsTargetInSight())
				{
					lostTargetGoSearch();
					return;
				}

				ChangeState(ChasingStateId);
			}
		}

		float _patrolPointTimer;
		float _patrolDestinationTimer;
		bool reachedPatrolPoint;


		private float _searchAreaRadius;		
		private float _searchTimer;		
		private float _attackTimer;
				
		float _moveDistanceFromTarget;

		bool m_isInStun = false;

		// ------------------------------------------ LOGIC BEHAVIOR -------------------------------------------

		void searchingState()
		{
			// The patrol music starts once per search and is stopped by onStateChanged when
			// leaving the search state.
			if(!m_lostTargetStartedSearch)
			{
				m_lostTargetStartedSearch = true;

				AkSoundEngine.PostEvent("play_mx_house_amb_bluefairy_patrol", _baseAI.AIGameObject);
			}
			
			exitPatrolPoint();

			if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
			{
				_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
			}
			
			_searchAreaRadius = SearchAreaRadius;
			
			global::GARVALIX.Scheme.Base.Movement.GARVALIX_Move.DestinationStatus status = _baseAI.Movement.GetDestinationStatus();
			
			if(status != Movement.GARVALIX_Move.DestinationStatus.Analyzing && status != Movement.GARVALIX_Move.DestinationStatus.InProgress)
			{
				// While idle, the centre moves SearchAreaRadius ahead of the last known target
				// position, along the AI's facing.
				_searchAreaCenter = _baseAI.Sensor.GetLastTargetPosition() + _baseAI.AiTransform.forward * _searchAreaRadius;
			}
			
			if(_searchTimer > 0.0f) _searchTimer -= Time.deltaTime;
			
			if(_searchTimer <= 0.0f)
			{
				ChangeState(PatrollingStateId);
				
				return;
			}
			
			if(status == Movement.GARVALIX_Move.DestinationStatus.Analyzing)
			{
				// No hacer nada hasta saber donde caminara
			}
			else if(status == Movement.GARVALIX_Move.DestinationStatus.InProgress)
			{
				// Sigue caminando
			}
			else
			{
				// A random point in a square around the centre. For example, centre (10, 0, 4) and
				// radius 8 give x in 2..18 and z in -4..12.
				Vector3 target = new Vector3(_searchAreaCenter.x + UnityEngine.Random.Range(-_searchAreaRadius, _searchAreaRadius), _searchAreaCenter.y, _searchAreaCenter.z + UnityEngine.Random.Range(-_searchAreaRadius, _searchAreaRadius));
				
				_baseAI.Movement.SetRandomDestination(target);
			}
		}
		
		/// <summary>
		/// Advances to the index returned by NextPoint, heads there and restarts the stop timer.
		/// </summary>
		void SetPatrolPoint()
		{
			_patrolPointTimer = PatrolStopPointDelay;
			
			waypointIndex = _baseAI.PatrolManager.NextPoint(waypointIndex);
			
			_baseAI.Movement.SetDestination(_baseAI.PatrolManager.GetPointPosition(waypointIndex));

			reachedPatrolPoint = false;
		}
		
		void exitPatrolPoint()
		{
			// The patrol action is exited only from states other than patrol, and not during a
			// blend, so the trigger isn't dropped.
			if(CurrentState != PatrollingStateId) 
			{
				if(_baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0).tagHash == patrolActionHashTag)
				{
					if(_baseAI.AIAnimator.IsInTransition(0)) return;

					_baseAI.AIAnimator.SetTrigger("ExitAction");
				}
			}
		}
		
		int getRandomAttack()
		{		
			// Until the profile counts more than one respawn the first entry is used. Afterwards
			// the index comes from integer Random.Range, whose upper bound is exclusive, so it is
			// below Length - 1.
			if(RandomAttacks != null)
			{
				int randomId = 0;

				if(Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyRespawns > 1)
				{
					randomId = UnityEngine.Random.Range(0, RandomAttacks.Length - 1);
				}
				
				return (int)RandomAttacks[randomId];
			}
			
			return 0;
		}
		
		int getRandomCooldown()
		{
			if(RandomCooldown != null)
			{
				// Integer Random.Range excludes the upper bound, so any index from 0 to Length - 1
				// can be chosen.
				int randomId = UnityEngine.Random.Range(0, RandomCooldown.Length);
				
				return (int)RandomCooldown[randomId];
			}
			
			return 0;
		}
		
		/// <summary>
		/// The search timeout restarts on every loss of sight.
		/// </summary>
		void lostTargetGoSearch()
		{
			_searchTimer = SearchingTimeout;
			
			ChangeState(SearchingStateId);
		}
		
		void leaveAmbush()
		{
			updateRespawnState = false;
			_baseAI.StartCoroutine(StartAttackDelayed(0.5f));
		}

		// Helper Methods
		
		void resetTimers()
		{
			// Clears the search, attack and patrol-point timers; the damage-effect timer is left
			// as it is.
			_searchTimer = 0.0f;
			_attackTimer = 0.0f;
			_patrolPointTimer = 0.0f;
		}

		// Helper METHODS

		bool house_amb_bf_drone_played = false;

		bool universal_amb_shepardstone_played = false;

		/// <summary>
		/// Handles audio around state changes. Entering chase cuts the patrol voice-over and plays
		/// the encounter sting once per life. Leaving search or patrol stops that state's music,
		/// and the final state stops the sensor, the movement and the looping sounds.
		/// </summary>
		protected override void onStateChanged(int oldState, int newState)
		{
			if(oldState != ChasingStateId && newState == ChasingStateId)
			{
				if(m_playedRandomPatrolVo)
				{
					Welmerio_HelperMessage.Instance.KillSubtitle();

					AkSoundEngine.PostEvent("stop_all_vx_ingame_07", _baseAI.AIGameObject);

					m_playedRandomPatrolVo = false;
				}

				if(!m_playedEncounter)
				{
					m_playedEncounter = true;

					AkSoundEngine.PostEvent("play_sx_npc_bluefairy_encounter", _baseAI.AIGameObject);
				}
			}

			if(oldState == SearchingStateId && m_lostTargetStartedSearch)
			{
				m_lostTargetStartedSearch = false;

				AkSoundEngine.PostEvent("stop_mx_house_amb_bluefairy_patrol", _baseAI.AIGameObject);
			}

			if(newState == PatrollingStateId && !m_startedPatrol)
			{
				m_startedPatrol = true;

				AkSoundEngine.PostEvent("play_mx_house_amb_bluefairy_escaped", _baseAI.AIGameObject);
			}

			if(oldState == PatrollingStateId && m_startedPatrol)
			{
				m_startedPatrol = false;
				
				AkSoundEngine.PostEvent("stop_mx_house_amb_bluefairy_escaped", _baseAI.AIGameObject);
			}

			if(newState == FinalStateId)
			{
				_baseAI.Sensor.Stop();
				_baseAI.Movement.Stop();

				// The stop events are posted only if the Blue Fairy sound bank is reported as
				// loaded.
				if(Welmerio_WiseBankLoader.Instance.IsBankLoaded(Welmerio_WiseBankLoader.Banks.npc_bluefairy))
				{
					AkSoundEngine.PostEvent("stop_vx_bluefairy_wild_weeping", _baseAI.AIGameObject);
					AkSoundEngine.PostEvent("stop_sx_npc_enemy_bluefairy_idle_combing", _baseAI.AIGameObject);
					AkSoundEngine.PostEvent("stop_sx_npc_enemy_bluefairy_idle_scratching_arms", _baseAI.AIGameObject);
				}
			}
		}

		public IEnumerator LeaveAmbushDelayed()
		{
			yield return new WaitForSeconds(1.0f);
			
			leaveAmbush();
		}

		/// <summary>
		/// Leaves the intro or stun animation through exitParam, makes the body dynamic, then after
		/// secs re-checks sight, which starts the chase if the target is seen.
		/// </summary>
		public IEnumerator StartChasingDelayed(float secs, string exitParam = "ExitRespawn")
		{
			_baseAI.AIAnimator.SetTrigger(exitParam);
			_baseAI.AiRigidBody.isKinematic = false;
			yield return new WaitForSeconds(secs);		
			checkIfInSight();
		}
				
		/// <summary>
		/// Ambush exit: after the delay, a target still in range gets the CeilingAmbush attack and
		/// an attack state; otherwise the miss animation plays and patrol begins 1.2 seconds later.
		/// </summary>
		public IEnumerator StartAttackDelayed(float secs)
		{
			_baseAI.AIAnimator.SetTrigger("ExitRespawn");
			_baseAI.AiRigidBody.isKinematic = false;
			yield return new WaitForSeconds(secs);
			
			if(_baseAI.Sensor.IsTargetInSight() && _baseAI.Sensor.GetTargetDistance() <= AmbushAttackRadius)
			{
				selectedAttack = true;
			
				_baseAI.AIAnimator.SetInteger("AttackId", (int)Attacks.CeilingAmbush);
				_baseAI.AIAnimator.SetInteger("CooldownId", getRandomCooldown());
				
				_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
				_baseAI.AIAnimator.SetBool("MissedAttack", false);

				_attackTimer = NextAttackDelay + 0.8f;

				ChangeState(AttackingStateId);
			}
			else
			{
				_baseAI.AIAnimator.SetBool("MissedAttack", true);
				
				yield return new WaitForSeconds(1.2f);
				
				ChangeState(PatrollingStateId);
			}
		}
		
		// ------------------------------------------ DAMAGE -------------------------------------------

		bool runStun = false;

		/// <summary>
		/// Counts down the current glyph effect while runStun is set. Gate slows the animator to
		/// 0.2 for the duration; on expiry the speed is restored and, if a DamageEffect-tagged
		/// state is playing, chasing resumes after one second.
		/// </summary>
		private void checkDamageEffectDuration()
		{
			if(!runStun) return;

			if(selectedDamage == null)
			{
				if(_baseAI.AIAnimator.GetInteger("StunId") != 0)
				{
					_baseAI.AIAnimator.SetInteger("StunId", 0);
				}
				
				return;
			}

			if(damageEffectTimer <= 0.0f)
			{
				if(_baseAI.AIAnimator.speed < 1.0f) _baseAI.AIAnimator.speed = 1.0f;

				if(!_baseAI.AIAnimator.IsInTransition(0))
				{
					if(_baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0).tagHash == damageEffectHashTag)
					{
						_baseAI.StartCoroutine(StartChasingDelayed(1.0f, "ExitAction"));
					}
				}

				selectedDamage = null;
			}
			else
			{
				if(selectedDamage.Id == GlyphsIds.Gate)
				{
					_baseAI.AIAnimator.speed = 0.2f;
				}
				else
				{
					_baseAI.AIAnimator.speed = 1.0f;
				}

				damageEffectTimer -= Time.deltaTime;
			}
		}

		/// <summary>
		/// Linear lookup by glyph id in Damage; it returns null if no entry matches.
		/// </summary>
		private Damages getDamage(int glyph)
		{
			foreach(Damages damageEffect in Damage)
			{
				if((int)damageEffect.Id == glyph) return damageEffect;
			}

			return null;
		}

		Damages selectedDamage;

		float damageEffectTimer = 0.0f;

		bool tookDamageWhileAmbush = false;

		GameObject[] hideInPiecesRespawn = null;

		/// <summary>
		/// Applies a glyph hit and picks its reaction. Only the Death glyph lowers health, and by
		/// half as much again if a Blood effect is active: 20 damage becomes 30.
		/// </summary>
		public override void ReceiveDamage(Welmerio_Damage damageObj)
		{
			m_isInStun = true;

			int anim = 0;

			if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
			{
				_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
			}

			float currentHeatlh = _baseAI.GetFloatVariable(HealthVariable);

			if(damageObj.GlyphId == (int)GlyphsIds.Death) // Death Glyph Damage ID 2. Only this, other dmgs are ignored by Blue Fairy
			{
				if(selectedDamage != null && selectedDamage.Id == GlyphsIds.Blood)
					currentHeatlh -= damageObj.Damage * 1.5f;
				else
					currentHeatlh -= damageObj.Damage;

				_baseAI.UpdateVariable(HealthVariable, currentHeatlh);
			}

			// Runs for any glyph, so a hit at zero health or below still ends in death.
			if(currentHeatlh <= 0.0f)
			{
				Die();
				
				return;
			}

			// Ambush and InPieces skip the glyph effects. A first hit during the ambush intro
			// plays reaction 8 and leaves the ambush a second later, and InPieces uses reaction 9.
			if(RespawnMode == Respawns.Ambush || RespawnMode == Respawns.InPieces)
			{
				if(CurrentState == InitialStateId && RespawnMode == Respawns.Ambush)
				{
					if(!tookDamageWhileAmbush)
					{
						anim = 8;
						
						tookDamageWhileAmbush = true;
						
						_baseAI.StartCoroutine(LeaveAmbushDelayed());
					}
				}
				
				if(RespawnMode == Respawns.InPieces)
				{
					anim = 9;
				}
			}
			else
			{
				// Clearing runStun pauses checkDamageEffectDuration until applyStunDelayed sets
				// the new effect and its timer.
				runStun = false;

				selectedDamage = getDamage(damageObj.GlyphId);

				anim = selectedDamage.Animation;
				
				// A positive dot means the damage source faces the same way as the AI, so the hit
				// comes from behind and uses back-hit reaction -1 or -2.
				float dot = Vector3.Dot(_baseAI.AiTransform.forward, damageObj.Origin.forward);
				
				if(dot > 0.0f)
				{
					int[] backHits = { -1, -2 };
					
					anim = backHits[UnityEngine.Random.Range(0,backHits.Length)];
				}
				else if(dot < 0.0f && selectedDamage.Id == GlyphsIds.Light)
				{
					ChangeState(StunStateId);
				} 
				
				_baseAI.StartCoroutine(applyStunDelayed());
			}

			if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
			{
				_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
			}

			_baseAI.AIAnimator.SetInteger("DamageId", anim);
			_baseAI.AIAnimator.SetTrigger("Damage");
			
			AkSoundEngine.PostEvent("play_sx_player_bluefairy_dealdamage", _baseAI.AIGameObject);
			
			// The negative back-hit ids select the back-hit sound; all other ids play the front
			// stumble sounds.
			if(anim < 0) // Back Hits
			{
				AkSoundEngine.PostEvent("play_sx_npc_enemy_bluefairy_takedamage_hit_back", _baseAI.AIGameObject);
			}
			else
			{
				AkSoundEngine.PostEvent("play_sx_npc_enemy_bluefairy_takedamage_hit_front_stumble", _baseAI.AIGameObject);
				AkSoundEngine.PostEvent("play_sx_npc_enemy_bluefairy_takedamage_hit_hard", _baseAI.AIGameObject);
			}

		}

		/// <summary>
		/// Starts the stun after 0.7 seconds when called from a hit, or at once from cooldown. A
		/// selected glyph supplies the duration and stun animation; otherwise the chosen CooldownId
		/// picks the idle sound.
		/// </summary>
		public IEnumerator applyStunDelayed(bool wait = true)
		{
			if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
			{
				_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
			}

			if(wait) yield return new WaitForSeconds(0.7f);
			
			if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
			{
				_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
			}

			runStun = true;

			int stunId = 0;

			if(selectedDamage != null)
			{
				damageEffectTimer = selectedDamage.Duration;

				_baseAI.AIAnimator.SetInteger("StunId", selectedDamage.StunAnimation);

				stunId = selectedDamage.StunAnimation;
			}
			else
			{
				stunId = _baseAI.AIAnimator.GetInteger("CooldownId");
			}

			switch(stunId)
			{
				case 0: 
					AkSoundEngine.PostEvent("play_vx_bluefairy_wild_weeping", _baseAI.AIGameObject);
					break;

				case 1: 
					AkSoundEngine.PostEvent("play_sx_npc_enemy_bluefairy_idle_combing", _baseAI.AIGameObject);
					break;

				case 2: 
					AkSoundEngine.PostEvent("play_sx_npc_enemy_bluefairy_idle_scratching_arms", _baseAI.AIGameObject);
					break;
			}

			// Waits 3.5 seconds; the idle sound then stops and the creature is sent back to
			// chasing.
			yield return threeAndHalfSeconds;

			AkSoundEngine.PostEvent("stop_vx_bluefairy_wild_weeping", _baseAI.AIGameObject);
			AkSoundEngine.PostEvent("stop_sx_npc_enemy_bluefairy_idle_combing", _baseAI.AIGameObject);
			AkSoundEngine.PostEvent("stop_sx_npc_enemy_bluefairy_idle_scratching_arms", _baseAI.AIGameObject);

			if(CurrentState == FinalStateId) yield break;

			_baseAI.AIAnimator.SetTrigger("ExitCooldown");

			// Skipped if the creature died meanwhile, so the Final state is kept.
			ChangeState(ChasingStateId);

			m_isInStun = false;
		}

		Renderer[] dissolver = null;

		/// <summary>
		/// Runs once and ignores repeats in the final state. It stops movement, plays the death
		/// animation, swaps to the death collider, stops the music beds, starts the reward
		/// coroutine and unlocks the achievement.
		/// </summary>
		public override void Die()
		{
			if(CurrentState == FinalStateId) return;

			if(m_playedRandomPatrolVo)
			{
				AkSoundEngine.PostEvent("stop_all_vx_ingame_07", _baseAI.AIGameObject);

				m_playedRandomPatrolVo = false;
			}

			Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.vx_ingame_07);

			if(_baseAI.AIAnimator.GetBool("AnticipateAttack"))
			{
				_baseAI.AIAnimator.SetBool("AnticipateAttack", false);
			}

			_baseAI.Movement.Stop();

			_baseAI.AIAnimator.SetTrigger("Die");

			ChangeState(FinalStateId);

			_baseAI.StartCoroutine(GiveRewardAndDissolve());

			// The cast assumes the AI collider is a CapsuleCollider; DeathCollider supplies its
			// new size.
			CapsuleCollider col = _aiCollider as CapsuleCollider;
			col.center = DeathCollider.Center;
			col.radius = DeathCollider.Radius;
			col.height = DeathCollider.Height;

			AkSoundEngine.PostEvent("play_sx_npc_bluefairy_die", _baseAI.AIGameObject);

			AkSoundEngine.PostEvent("play_mx_universal_sti_tension_nontonal_a", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);

			if(universal_amb_shepardstone_played) // musica de tension
			{
				AkSoundEngine.PostEvent("stop_mx_universal_amb_shepardstone", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);

				universal_amb_shepardstone_played = false;
			}

			// The drone is stopped and recorded on the profile only if it has not been recorded
			// before.
			if(house_amb_bf_drone_played && !Welmerio_ProfileManager.Instance.HasMusicPlayed("play_mx_house_amb_bf_drone"))
			{
				AkSoundEngine.PostEvent("stop_mx_house_amb_bf_drone", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);

				Welmerio_ProfileManager.Instance.SaveMusicPlayed("play_mx_house_amb_bf_drone");
			}

			if(Welmerio_Achievements.Instance != null)
			{
				Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.DEFEAT_BLUE_FAIRY);
			}
		}

		/// <summary>
		/// Switches from animation to physics: the animator is disabled, the root body is frozen
		/// without gravity, and the bones become dynamic.
		/// </summary>
		public void BecomeHagdoll()
		{
			_baseAI.AIAnimator.enabled = false;
			_baseAI.AiRigidBody.isKinematic = true;
			_baseAI.AiRigidBody.velocity = Vector3.zero;
			_baseAI.AiRigidBody.useGravity = false;
			
			ragDollActivation(_baseAI.AiTransform, false);
		}

		/// <summary>
		/// Recursively sets every child rigidbody to the given kinematic state with no velocity.
		/// Children whose name contains AimTransform, and everything under them, are skipped. The
		/// main collider is enabled exactly when the bones are kinematic.
		/// </summary>
		private void ragDollActivation(Transform source, bool kinematic = false)
		{
			if(kinematic) _aiCollider.enabled = true;
			else _aiCollider.enabled = false;
			
			if(source.childCount > 0)
			{
				foreach(Transform target in source.transform)
				{
					if(target != null)
					{
						if(target.name.Contains("AimTransform")) continue;
						
						Rigidbody rigidbody = target.gameObject.GetComponent<Rigidbody>();
						
						if(rigidbody != null)
						{
							rigidbody.isKinematic = kinematic;
							rigidbody.interpolation = RigidbodyInterpolation.None;
							rigidbody.velocity = Vector3.zero;
						}			
						
						ragDollActivation(target, kinematic);
					}
				}
			}
		}

		/// <summary>
		/// Waits 7 seconds, reports the kill, then grants the reward. It is guaranteed while the
		/// profile counts at most one defeat; after that Range(0, 101) gives 0 to 100, so 36 of 101
		/// values (about 35.6%) win.
		/// </summary>
		public IEnumerator GiveRewardAndDissolve()
		{
			yield return sevenSeconds;
			
			Welmerio_BlueFairyInstantiator.Instance.BlueFairyKilled();
			
            if (Welmerio_ProfileManager.Instance.CurrentProfile.TotalBlueFairyDefeated <= 1)
            {
            	if(Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
				{
					_baseAI.Player.PActions.ReceiveReward(Reward_UI3D, Reward_ID);
				}
				else
				{
					_baseAI.Player.PActions.ReceiveRewardNoRender(Reward_ID);
				}
            }
            else
            {
	            int rand = UnityEngine.Random.Range (0, 101);
	
	            if (rand <= 35)
	            {
		            if(Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
					{
						_baseAI.Player.PActions.ReceiveReward(Reward_UI3D, Reward_ID);
					}
					else
					{
						_baseAI.Player.PActions.ReceiveRewardNoRender(Reward_ID);
					}
	            }
            }
			
			// The dissolve rises by 0.5 per second, reaching 1 after about two seconds, before the
			// object is destroyed.
			yield return threeAndHalfSeconds;

			if(dissolver != null && dissolver.Length > 0)
			{
				bool running = true;
				float dissolve = 0.0f;

				while(running)
				{
					dissolve += Time.deltaTime * 0.5f;

					for(int d = 0; d < dissolver.Length; d++)
					{
						if(dissolve > 1.0f) dissolve = 1.0f;
						dissolver[d].material.SetFloat("_DissolveAmount", dissolve);
					}

					yield return wframe;

					if(dissolve >= 1.0f) running = false;
				}
			}

			dissolver = null;
			hideInPiecesRespawn = null;

			yield return wframe;

			GameObject.Destroy(_baseAI.AIGameObject);
		}

		/// <summary>
		/// A slap hurts only while a state tagged ArmAttack is playing, during Playing, and after
		/// the ArmAttack event has armed the hit.
		/// </summary>
		public override void OnTriggerEnter(Collider other)
		{
			if(CurrentState == FinalStateId) return;

			if(_baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0).tagHash != armAttackHashTag) return;
			
			if(Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing) return;

			// The damage scale grows with the respawn count while it is below 9; from 9 on the
			// full damage applies. For example, 3 respawns give 0.65 of 32, which is 20.8.
			float[] dif = { 0.50f, 0.55f, 0.60f, 0.65f, 0.70f, 0.75f, 0.80f, 0.85f, 0.90f, 1.00f };

			int respawns = Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyRespawns;

			float damage = 0.0f;

			if(lastAttackSelected == (int)Attacks.LongSlap)
			{
				damage = 67.0f;

				if(respawns < 9) damage *= dif[respawns];

				slapArmAttack(lastAttackSelected, damage);
			}

			if(lastAttackSelected == (int)Attacks.LongAndShortSlap)
			{
				damage = 32.0f;

				if(respawns < 9) damage *= dif[respawns];

				slapArmAttack(lastAttackSelected, damage);
			}
		}
		
		private void slapArmAttack(int id, float damage)
		{
			// Consuming the flag limits each ArmAttack event to one hit, even if the trigger is
			// entered several times.
			if(!acceptArmTriggerEvent) return;
			acceptArmTriggerEvent = false;
			
			Welmerio_Damage dmg;
			
			dmg = new Welmerio_Damage();

			dmg.Origin = _baseAI.AiTransform;
			dmg.Damage = damage;
			dmg.DamageId = id;

			Welmerio_PlayerControl.Instance.PDamage.ReceiveDamage(dmg);
		}

		float adjustPosTimer = 0.0f;
		
		// HugAttack
		
		private void hugPlayer()
		{
			// Freezes the body and blends it over up to 3 seconds toward the player's front or
			// back hug anchor, depending on isFacingTarget.
			adjustPosTimer = 3.0f;

			_baseAI.AiRigidBody.isKinematic = true;

			_baseAI.StopCoroutine(adjustPostition(null));
			
			if(isFacingTarget(_baseAI.Player.PComponents.PTransform))
			{
				_baseAI.StartCoroutine(adjustPostition(_baseAI.Player.PDamage.BF_F_HugPosition));
			}
			else
			{
				_baseAI.StartCoroutine(adjustPostition(_baseAI.Player.PDamage.BF_B_HugPosition));
			}
		}
		
		/// <summary>
		/// Stage 0 also tells the player whether the hug comes from the front or behind by
		/// comparing facings. Stage 2 restores the body two seconds later through finishHug.
		/// </summary>
		private void hugDamage(int hugStage = 0)
		{
			if(hugStage == 0)  // Hug Start
			{
				_baseAI.Player.PDamage.ReceiveDamage(50.0f);

				float dot = Vector3.Dot(_baseAI.Player.PComponents.PTransform.forward, _baseAI.AiTransform.forward);

				if(dot > 0.0f)
				{
					// Is looking spell
					_baseAI.Player.PDamage.BF_HugStart(false);
				}
				else
				{
					// Is facing spell
					 _baseAI.Player.PDamage.BF_HugStart(true);
				} 
			}			
			else if(hugStage == 1) // Hug Mortal
			{
				_baseAI.Player.PDamage.ReceiveDamage(50.0f);
			}			
			else // Hug End
			{
				_baseAI.Player.PDamage.ReceiveDamage(85.0f);				
				_baseAI.StartCoroutine(finishHug());
			}
		}
		
		private IEnumerator finishHug()
		{
			yield return new WaitForSeconds(2.0f);
			
			_baseAI.AiRigidBody.isKinematic = false;
			_aiCollider.enabled = true;
		}
		
		/// <summary>
		/// Eases toward the anchor at 5 times the frame time per frame while adjustPosTimer lasts,
		/// with the collider off so it doesn't push the player.
		/// </summary>
		private IEnumerator adjustPostition(Transform pos)
		{
			_aiCollider.enabled = false;
			_baseAI.AiRigidBody.isKinematic = true;
			
			while(adjustPosTimer > 0.0f && pos != null)
			{
				_baseAI.AiTransform.position = Vector3.Lerp(_baseAI.AiTransform.position, pos.position, Time.deltaTime * 5.0f);
				_baseAI.AiTransform.rotation = Quaternion.Lerp(_baseAI.AiTransform.rotation, pos.rotation, Time.deltaTime * 5.0f);
				adjustPosTimer -= Time.deltaTime;
				
				yield return wframe;
			}
		}

		// ------------------------------------------ VOICE OVERS -------------------------------------------

		void startTale()
		{
			// Starts only while the player is unseen. The profile's tale index, 0 or 1, picks the
			// bank and the line list.
			if(!_baseAI.Sensor.IsTargetInSight())
			{
				if(Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTale == 0)
				{	
					Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.vx_ingame_05);

					Welmerio_VoiceOver.VoiceOver[] vod = Welmerio_VoiceOverManager.Instance.GetVoiceOverData().INGAME_5_Nina_tells_of_Oediphus;

					_baseAI.StartCoroutine(playTaleSequence(vod));
				}
				
				if(Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTale == 1)
				{
					Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.vx_ingame_06);

					Welmerio_VoiceOver.VoiceOver[] vod = Welmerio_VoiceOverManager.Instance.GetVoiceOverData().INGAME_6_Nina_tells_of_Pinocchio;

					_baseAI.StartCoroutine(playTaleSequence(vod));
				}
			}
		}
		
		bool taleInterrupted = false;

		WaitForEndOfFrame frame = new WaitForEndOfFrame();

		/// <summary>
		/// Plays the tale line by line. If a resume id is saved, a fixed line plays for 9.5
		/// seconds, lines up to the saved one are skipped, and the saved id is cleared. The loop
		/// stops at the entry whose id equals that fixed line.
		/// </summary>
		public IEnumerator playTaleSequence(Welmerio_VoiceOver.VoiceOver[] vod)
		{
			yield return new WaitForSeconds(2.0f);

			string lastId = Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTaleLastId;

			if(lastId.Length > 0)
			{
				Welmerio_VoiceOverManager.Instance.PlayVoiceOver("0000038400", _baseAI, _baseAI.AIGameObject, 9.5f);
				
				yield return new WaitForSeconds(9.5f);
			}

			for(int i = 0; i < vod.Length; i++)
			{
				if(vod[i].Id == "0000038400") break;

				if(lastId.Length > 0)
				{
					if(vod[i].Id != lastId)
					{
						continue;
					}
					else
					{
						Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTaleLastId = string.Empty;
					}
				}

				// An interruption saves the current line's id so the next respawn resumes the tale
				// there.
				if(taleInterrupted)
				{
					Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTaleLastId = vod[i].Id;

					break;
				}

				// Waits while the pause menu is open, then uses the line's Delay before playing it
				// and its Length after.
				if(Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.PauseMenu)
				{
					while(Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.PauseMenu)
					{
						yield return frame; 
					}
				}

				yield return new WaitForSeconds(vod[i].Delay);
				
				Welmerio_VoiceOverManager.Instance.PlayVoiceOver(vod[i].Id, _baseAI, _baseAI.AIGameObject, vod[i].Length);
				
				yield return new WaitForSeconds(vod[i].Length);

				yield return null;
			}

			Welmerio_HelperMessage.Instance.KillSubtitle();

			// Only a finished tale advances the index, and the next tale is chained while the
			// index is below 2.
			if(!taleInterrupted)
			{
				Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTale++;
			}
			
			if(taleInterrupted)
			{
				if(Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTale == 0)
				{
					AkSoundEngine.PostEvent("stop_all_vx_ingame_05", _baseAI.AIGameObject);
				}
				
				if(Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTale == 1)
				{
					AkSoundEngine.PostEvent("stop_all_vx_ingame_06", _baseAI.AIGameObject);
				}
			}

			StopVoiceOver();
			
			if(!taleInterrupted && Welmerio_ProfileManager.Instance.CurrentProfile.BlueFairyTale < 2) startTale();
		}
		
		/// <summary>
		/// Stops the patrol voice-over if it is playing and unloads all three voice banks, whether
		/// or not they were loaded.
		/// </summary>
		public override void StopVoiceOver()
		{
			if(m_playedRandomPatrolVo)
			{
				AkSoundEngine.PostEvent("stop_all_vx_ingame_07", _baseAI.AIGameObject);

				Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.vx_ingame_07);

				m_playedRandomPatrolVo = false;
			}

			Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.vx_ingame_05);
			Welmerio_WiseBankLoader.Instance.Unload(Welmerio_WiseBankLoader.Banks.vx_ingame_06);
		}

		// BF voice overs
		
		private void playRandomPatrolVO()
		{
			// Rerolls until the pick differs from the previous one; on the first call lastRandomVo
			// is -1, so any line is accepted.
			Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.vx_ingame_07);

			Welmerio_VoiceOver.VoiceOver[] vod = Welmerio_VoiceOverManager.Instance.GetVoiceOverData().INGAME_7_The_Blue_Fairy_talks_again;
			
			int rand = lastRandomVo;

			while(lastRandomVo == rand)
			{
				rand = UnityEngine.Random.Range(0, vod.Length);
			}

			lastRandomVo = rand;
			
			Welmerio_VoiceOverManager.Instance.PlayVoiceOver(vod[rand].Id, _baseAI, _baseAI.AIGameObject, vod[rand].Length);
		}
	}
}
