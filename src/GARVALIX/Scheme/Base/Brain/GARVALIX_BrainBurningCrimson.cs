/*
 * Runs an enemy brain as a per-frame state machine with patrolling, chasing, attacking and a final
 * state, posting sound and music cues through the Wwise sound engine. Start schedules
 * DelayedStart. DelayedStart either shuts the enemy down and destroys it when the profile has all
 * glyphs, or activates it and loads its sound bank. Update does work only while Active and while
 * the game is Playing. Each frame it may begin a chase through checkIfInSight, refreshes the chase
 * destination and distance, then runs the handler for the current state. An attack spans two
 * calls: attackingState fires the animator trigger, and the animator's later Attack event starts
 * sendDamage.
 */
using System;
using System.Collections;
using GARVALIX.Scheme.Base.Movement;
using Welmerio.Common;
using Welmerio.Player;
using Welmerio.System;
using UnityEngine;

namespace GARVALIX.Scheme.Base.Brain
{
	public class GARVALIX_BrainBurningCrimson : GARVALIX_Brain
	{
		/// <summary>
		/// Looks up the child transform named by AttackSFXName and caches its GameObject and
		/// Transform for the attack effect; when no match is found, attackVfxGO stays null.
		/// </summary>
		public override void Init(GARVALIX _ai)
		{
			base.Init(_ai);
			this.attackVfxGO = null;
			Transform[] attackVfx = this._baseAI.FindChildTransforms(new string[]
			{
				this.AttackSFXName
			});
			if (attackVfx != null && attackVfx.Length > 0)
			{
				this.attackVfxGO = attackVfx[0].gameObject;
				this.attackVfxTR = this.attackVfxGO.GetComponent<Transform>();
				attackVfx = null;
			}
		}

		/// <summary>
		/// Keeps the brain inactive until DelayedStart resumes, so Update does nothing for at least
		/// the first half second.
		/// </summary>
		public override void Start()
		{
			this.Active = false;
			this._attackTimer = 0f;
			this._baseAI.StartCoroutine(this.DelayedStart());
		}

		public IEnumerator DelayedStart()
		{
			yield return this.waitStart;
			// With every glyph collected, the brain, sensor and movement are switched off and the
			// GameObject is destroyed 0.2 seconds later; the bank load and idle sounds below never
			// run.
			if (Welmerio_ProfileManager.Instance.HasAllGlyphs())
			{
				this.Active = false;
				this._baseAI.Sensor.Active = false;
				this._baseAI.Movement.StopMovement();
				this._baseAI.Movement.Active = false;
				UnityEngine.Object.Destroy(this._baseAI.gameObject, 0.2f);
				yield break;
			}
			this.Active = true;
			// The idle and body loops are posted three seconds after the bank load is requested;
			// any exception from posting is caught and ignored.
			Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.npc_burningcrimson);
			yield return new WaitForSeconds(3f);
			try
			{
				AkSoundEngine.PostEvent("play_sx_npc_enemy_burningcrimson_idle", this._baseAI.AIGameObject);
				AkSoundEngine.PostEvent("play_sx_npc_enemy_burningcrimson_body", this._baseAI.AIGameObject);
			}
			catch (Exception)
			{
			}
			yield break;
		}

		/// <summary>
		/// Stop events are posted only during gameplay and only when the bank is loaded; in any
		/// other game state the brain is just deactivated.
		/// </summary>
		public override void Stop()
		{
			this.Active = false;
			if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
			{
				try
				{
					if (Welmerio_WiseBankLoader.Instance.IsBankLoaded(Welmerio_WiseBankLoader.Banks.npc_burningcrimson))
					{
						AkSoundEngine.PostEvent("stop_sx_npc_enemy_burningcrimson_idle", this._baseAI.AIGameObject);
						AkSoundEngine.PostEvent("stop_sx_npc_enemy_burningcrimson_body", this._baseAI.AIGameObject);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		public override void Update()
		{
			if (!this.Active)
			{
				return;
			}
			if (this._baseAI.Player.PStates.IsDead)
			{
				return;
			}
			if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
			{
				return;
			}
			// On the final state, Stop runs once; Active is then false, so later frames return at
			// the first check. An animator slowed below normal speed is set back to 1.
			if (this.CurrentState == this.FinalStateId)
			{
				if (this.Active)
				{
					this.Stop();
				}
				if (this._baseAI.AIAnimator.speed < 1f)
				{
					this._baseAI.AIAnimator.speed = 1f;
				}
				return;
			}
			// Sight is tested only while not already chasing or attacking; while the player is
			// inside the dream catcher, no chase starts from here.
			if (this.CurrentState != this.ChasingStateId && this.CurrentState != this.AttackingStateId && !Welmerio_PlayerControl.Instance.PStates.IsInsideDreamCatcher)
			{
				this.checkIfInSight();
			}
			// While the amulet is in use and the sensor has no sight, the chase follows the
			// player's own transform. Otherwise it follows the sensor's target position, skipped
			// when that equals Vector3.zero. Both branches refresh _moveDistanceFromTarget, which
			// chasingState compares with AttackRadius.
			if (!this._baseAI.Sensor.IsTargetInSight() && Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet)
			{
				this._moveDistanceFromTarget = this._baseAI.Movement.GetDistanceFromTarget();
				if (this.CurrentState == this.ChasingStateId || this.CurrentState == this.AttackingStateId)
				{
					this._baseAI.Movement.SetDestination(Welmerio_PlayerControl.Instance.PComponents.PTransform.position);
				}
			}
			else if (this._baseAI.Sensor.GetTargetPosition() != Vector3.zero)
			{
				this._moveDistanceFromTarget = this._baseAI.Movement.GetDistanceFromTarget();
				if (this.CurrentState == this.ChasingStateId || this.CurrentState == this.AttackingStateId)
				{
					this._baseAI.Movement.SetDestination(this._baseAI.Sensor.GetTargetPosition());
				}
			}
			if (this.CurrentState == this.PatrollingStateId)
			{
				this.patrolState();
			}
			else if (this.CurrentState == this.ChasingStateId)
			{
				this.chasingState();
			}
			else if (this.CurrentState == this.AttackingStateId)
			{
				this.attackingState();
			}
			// Movement resumes in every state except attacking, where attackingState stops it each
			// frame while its timer runs.
			if (this.CurrentState != this.AttackingStateId)
			{
				this._baseAI.Movement.ResumeMovement();
			}
			this.checkCloseDistanceForMusic();
			// Toggling every frame makes the distance music check run on alternate frames only;
			// the sight music check below runs every frame.
			this.m_checkMusic = !this.m_checkMusic;
			this.checkInsightForMusic();
		}

		/// <summary>
		/// Flattens the player's height to the enemy's before measuring. At 22 units or more the
		/// close track is posted once; below 22 its stop event is posted once, and
		/// m_playedCloseMusic prevents reposting. Example: player at (10, 5, 20) and enemy at (10,
		/// 0, 0) give a flat distance of 20, so the stop branch applies.
		/// </summary>
		private void checkCloseDistanceForMusic()
		{
			if (!this.m_checkMusic)
			{
				return;
			}
			Vector3 playerPosition = this._baseAI.Player.PComponents.PTransform.position;
			Vector3 aiPosition = this._baseAI.AiTransform.position;
			playerPosition.y = aiPosition.y;
			float flatDistance = Vector3.Magnitude(playerPosition - aiPosition);
			if (flatDistance >= 22f)
			{
				if (!this.m_playedCloseMusic)
				{
					this.m_playedCloseMusic = true;
					AkSoundEngine.PostEvent("play_mx_forest_amb_firehound_close", this._baseAI.gameObject);
					return;
				}
			}
			else if (this.m_playedCloseMusic)
			{
				this.m_playedCloseMusic = false;
				AkSoundEngine.PostEvent("stop_mx_forest_amb_firehound_close", this._baseAI.gameObject);
			}
		}

		/// <summary>
		/// Posts the aggro music on the player's camera object when sight is gained, and its stop
		/// event when sight is lost, each only when m_playedInsightMusic changes.
		/// </summary>
		private void checkInsightForMusic()
		{
			if (this._baseAI.Sensor.IsTargetInSight())
			{
				if (!this.m_playedInsightMusic)
				{
					this.m_playedInsightMusic = true;
					AkSoundEngine.PostEvent("play_mx_forest_amb_firehound_aggro", this._baseAI.Player.PComponents.Camera.gameObject);
					return;
				}
			}
			else if (this.m_playedInsightMusic)
			{
				this.m_playedInsightMusic = false;
				AkSoundEngine.PostEvent("stop_mx_forest_amb_firehound_aggro", this._baseAI.Player.PComponents.Camera.gameObject);
			}
		}

		/// <summary>
		/// Losing sight without the amulet, or the player entering the dream catcher, drops
		/// straight back to patrolling.
		/// </summary>
		private void attackingState()
		{
			if (Welmerio_PlayerControl.Instance.PStates.IsInsideDreamCatcher)
			{
				this.ChangeState(this.PatrollingStateId);
				return;
			}
			if (!this._baseAI.Sensor.IsTargetInSight() && !Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet)
			{
				this.ChangeState(this.PatrollingStateId);
				return;
			}
			// An attack starts only when the timer is zero and none is in progress. The effect is
			// reparented to the enemy at its origin, the roar and animator trigger fire, and the
			// timer is set to NextAttackDelay. Example: with a delay of 4 at 60 frames a second,
			// the enemy holds still for about 240 frames, then the flags reset and it returns to
			// chasing.
			if (this._attackTimer <= 0f && !this.attacked)
			{
				this.attacked = true;
				this.attackVfxTR.SetParent(this._baseAI.AiTransform);
				this.attackVfxTR.localPosition = Vector3.zero;
				AkSoundEngine.PostEvent("play_sx_npc_enemy_burningcrimson_roar", this._baseAI.AIGameObject);
				this._baseAI.AIAnimator.SetTrigger("Attack");
				this._attackTimer = this.NextAttackDelay;
			}
			if (this._attackTimer > 0f)
			{
				this._baseAI.Movement.StopMovement();
				this._attackTimer -= Time.deltaTime;
			}
			if (this._attackTimer <= 0f)
			{
				this._attackTimer = 0f;
				this.attacked = false;
				this.ChangeState(this.ChasingStateId);
				return;
			}
		}

		/// <summary>
		/// A waypointIndex of -1 means no route is chosen yet, so the patrol point nearest the
		/// player is picked and walked to. While a path is being analyzed or travelled, nothing
		/// else happens. On arrival the PatrolPoint trigger plays, and the enemy waits
		/// PatrolStopPointDelay seconds before firing ExitAction and heading to the next point.
		/// </summary>
		private void patrolState()
		{
			if (this._baseAI.PatrolManager == null)
			{
				return;
			}
			if (this.waypointIndex < 0)
			{
				this.reachedPatrolPoint = false;
				this._patrolPointTimer = this.PatrolStopPointDelay;
				this.waypointIndex = this._baseAI.PatrolManager.NearestPoint(Welmerio_PlayerControl.Instance.PComponents.PTransform.position);
				this._baseAI.Movement.SetDestination(this._baseAI.PatrolManager.GetPointPosition(this.waypointIndex));
				return;
			}
			if (this.waypointIndex >= 0 && !this.reachedPatrolPoint && (this._baseAI.Movement.GetDestinationStatus() == GARVALIX_Move.DestinationStatus.Analyzing || this._baseAI.Movement.GetDestinationStatus() == GARVALIX_Move.DestinationStatus.InProgress))
			{
				return;
			}
			// An unreachable point is skipped, and the patrol moves on to the next one.
			if (this.waypointIndex >= 0 && !this.reachedPatrolPoint && this._baseAI.Movement.GetDestinationStatus() == GARVALIX_Move.DestinationStatus.Unreachable)
			{
				this.SetPatrolPoint();
				return;
			}
			if (this.waypointIndex >= 0 && !this.reachedPatrolPoint && this._baseAI.Movement.GetDestinationStatus() == GARVALIX_Move.DestinationStatus.Reached && this._patrolDestinationTimer <= 0f)
			{
				if (this._baseAI.AIAnimator.IsInTransition(0))
				{
					return;
				}
				this._patrolPointTimer = this.PatrolStopPointDelay;
				this.reachedPatrolPoint = true;
				this._baseAI.AIAnimator.SetTrigger("PatrolPoint");
			}
			if (this.reachedPatrolPoint)
			{
				if (this._patrolPointTimer > 0f)
				{
					this._patrolPointTimer -= Time.deltaTime;
				}
				if (this._patrolPointTimer <= 0f)
				{
					// Setting this to 1 second blocks the arrival branch above for a second after
					// leaving a point, while the new destination status settles.
					this._patrolDestinationTimer = 1f;
					if (this._baseAI.AIAnimator.IsInTransition(0))
					{
						return;
					}
					this._baseAI.AIAnimator.SetTrigger("ExitAction");
					this.SetPatrolPoint();
				}
			}
			if (this._patrolDestinationTimer > 0f)
			{
				this._patrolDestinationTimer -= Time.deltaTime;
			}
		}

		/// <summary>
		/// Asks the patrol manager for the point after waypointIndex, then resets the stop timer
		/// and the reached flag for the new leg.
		/// </summary>
		private void SetPatrolPoint()
		{
			this._patrolPointTimer = this.PatrolStopPointDelay;
			this.waypointIndex = this._baseAI.PatrolManager.NextPoint(this.waypointIndex);
			this._baseAI.Movement.SetDestination(this._baseAI.PatrolManager.GetPointPosition(this.waypointIndex));
			this.reachedPatrolPoint = false;
		}

		/// <summary>
		/// Waits out animator transitions, then clears the attack and patrol-stop timers. The chase
		/// falls back to patrol when sight is lost without the amulet, or when the player is in the
		/// dream catcher. Within AttackRadius it switches to attacking if the game is Playing or in
		/// the pause menu, and to patrolling otherwise.
		/// </summary>
		private void chasingState()
		{
			if (this._baseAI.AIAnimator.IsInTransition(0))
			{
				return;
			}
			this.resetTimers();
			if ((!this._baseAI.Sensor.IsTargetInSight() && !Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet) || Welmerio_PlayerControl.Instance.PStates.IsInsideDreamCatcher)
			{
				this.ChangeState(this.PatrollingStateId);
				return;
			}
			if (this._moveDistanceFromTarget <= this.AttackRadius)
			{
				if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing || Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.PauseMenu)
				{
					this.ChangeState(this.AttackingStateId);
					return;
				}
				this.ChangeState(this.PatrollingStateId);
				return;
			}
		}

		private void checkIfInSight()
		{
			if (this._baseAI.Sensor.IsTargetInSight() || Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet)
			{
				if (!Welmerio_PlayerControl.Instance.PStates.IsInsideDreamCatcher)
				{
					this.ChangeState(this.ChasingStateId);
					this._baseAI.Movement.SetDestination(Welmerio_PlayerControl.Instance.PComponents.PTransform.position);
					return;
				}
			}
			// Sight was not gained, so outside patrol the waypoint is cleared, and patrolState
			// picks the point nearest the player again on its next run.
			if (this.CurrentState != this.PatrollingStateId)
			{
				this.waypointIndex = -1;
			}
		}

		private void resetTimers()
		{
			this._attackTimer = 0f;
			this._patrolPointTimer = 0f;
		}

		/// <summary>
		/// Only the first hit reacts, with a laugh animation and sound; all later damage is ignored
		/// here.
		/// </summary>
		public override void ReceiveDamage(Welmerio_Damage damageObj)
		{
			if (!this.firstDamage)
			{
				return;
			}
			this.firstDamage = false;
			this._baseAI.AIAnimator.SetTrigger("Laugh");
			AkSoundEngine.PostEvent("play_sx_npc_enemy_burningcrimson_laugh", this._baseAI.AIGameObject);
		}

		/// <summary>
		/// Entering the final state stops the sensor and movement. The Chasing animator bool is
		/// true only in the chasing state and is written only when its value differs.
		/// </summary>
		protected override void onStateChanged(int oldState, int newState)
		{
			if (newState == this.FinalStateId)
			{
				this._baseAI.Sensor.Stop();
				this._baseAI.Movement.Stop();
			}
			if (newState == this.ChasingStateId)
			{
				if (!this._baseAI.AIAnimator.GetBool("Chasing"))
				{
					this._baseAI.AIAnimator.SetBool("Chasing", true);
					return;
				}
			}
			else if (this._baseAI.AIAnimator.GetBool("Chasing"))
			{
				this._baseAI.AIAnimator.SetBool("Chasing", false);
				return;
			}
		}

		/// <summary>
		/// Walk and Run post footstep sounds. Attack zeroes the effect's local position and then
		/// unparents it, so it stays at the enemy's position; it then shows the effect and starts
		/// sendDamage.
		/// </summary>
		public override void OnAnimatorEventReceived(string eventId)
		{
			if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
			{
				return;
			}
			if (eventId == "Walk")
			{
				if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Cutscene)
				{
					AkSoundEngine.PostEvent("play_sx_npc_enemy_burningcrimson_fs_walk", this._baseAI.AIGameObject);
				}
				return;
			}
			if (eventId == "Run")
			{
				if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Cutscene)
				{
					AkSoundEngine.PostEvent("play_sx_npc_enemy_burningcrimson_fs_run", this._baseAI.AIGameObject);
				}
				return;
			}
			if (eventId == "Attack")
			{
				this.attackVfxTR.localPosition = Vector3.zero;
				this.attackVfxTR.SetParent(null);
				this.attackVfxGO.SetActive(true);
				this._baseAI.StartCoroutine(this.sendDamage());
				AkSoundEngine.PostEvent("play_sx_npc_enemy_burningcrimson_fire", this._baseAI.AIGameObject);
			}
		}

		/// <summary>
		/// After 0.3 seconds the player is hit only if the full 3D distance is within AttackRadius,
		/// so stepping out of range during the wait avoids the hit. The fire sound stops four
		/// seconds later.
		/// </summary>
		private IEnumerator sendDamage()
		{
			yield return this.waitDamage;
			Vector3 other = Welmerio_PlayerControl.Instance.PComponents.PTransform.position - this._baseAI.AiTransform.position;
			if (other.magnitude <= this.AttackRadius)
			{
				Welmerio_Damage welmerio_Damage = new Welmerio_Damage();
				welmerio_Damage.Origin = this._baseAI.AiTransform;
				welmerio_Damage.Damage = 100000f;
				welmerio_Damage.DamageId = 7;
				Welmerio_PlayerControl.Instance.PDamage.BC_Damage(welmerio_Damage);
			}
			yield return new WaitForSeconds(4f);
			AkSoundEngine.PostEvent("stop_sx_npc_enemy_burningcrimson_fire", this._baseAI.AIGameObject);
			yield break;
		}

		public string AttackSFXName;

		[Header("Patrol State")]
		public float PatrolStopPointDelay = 10f;

		[StateAttribute(StateAttribute.StateColor.White, "Patrolling State")]
		[HideInInspector]
		public int PatrollingStateId;

		[StateAttribute(StateAttribute.StateColor.White, "Chasing State")]
		[HideInInspector]
		public int ChasingStateId;

		[StateAttribute(StateAttribute.StateColor.White, "Attacking State")]
		[HideInInspector]
		public int AttackingStateId;

		[StateAttribute(StateAttribute.StateColor.White, "Sniffing State")]
		[HideInInspector]
		public int StunStateId;

		[Header("Attack State")]
		public float AttackRadius = 3f;

		public float NextAttackDelay = 4f;

		private float _patrolPointTimer;

		private float _patrolDestinationTimer;

		private bool reachedPatrolPoint;

		private float _moveDistanceFromTarget;

		private float _attackTimer;

		private bool attacked;

		private GameObject attackVfxGO;

		private Transform attackVfxTR;

		/// <summary>
		/// -1 marks that no patrol point has been chosen yet; see patrolState.
		/// </summary>
		private int waypointIndex = -1;

		private bool firstDamage = true;

		private WaitForSeconds waitStart = new WaitForSeconds(0.5f);

		private WaitForSeconds waitDamage = new WaitForSeconds(0.3f);

		private bool m_checkMusic = true;

		private bool m_playedCloseMusic;

		private bool m_playedInsightMusic;
	}
}
