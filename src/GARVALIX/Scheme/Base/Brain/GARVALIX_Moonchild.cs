/*
 * Drives one Moonchild enemy as a state machine with patrol, chase, search, attack and final
 * states, stepped each frame through Update on top of the shared brain base class. Init finds the
 * launch point and the projectile among the AI's children. Start delays activation by half a
 * second, and then the body fades in by lowering a dissolve shader value. Each active frame
 * refreshes sight and target distance and then runs one state handler. Animator events fire the
 * projectile, and trigger contacts deal melee damage. Death, or a profile flag saying the
 * Moonchild is no longer alive, ends in a fade-out coroutine that may grant a reward and then
 * destroys the AI object.
 */
using GARVALIX.Scheme.Base.Movement;
using Welmerio.Common;
using Welmerio.Interaction;
using Welmerio.Player;
using Welmerio.System;
using System.Collections;
using UnityEngine;

namespace GARVALIX.Scheme.Base.Brain
{
    public class GARVALIX_Moonchild : GARVALIX_Brain
    {
        [Header("Patrol State")]
        public float PatrolStopPointDelay = 10f;

        [Header("Magic Attack State")]
        public float AttackRadius = 3f;
        /// <summary>
        /// Seconds an attack state lasts after the Attack trigger. When it counts down to zero the
        /// AI returns to chasing and the projectile is hidden.
        /// </summary>
        public float NextAttackDelay = 4f;
        public float ProjectileForce = 50f;
        /// <summary>
        /// Euler offset applied after the projectile is aimed at the player. With the default -10
        /// on X the shot pitches upward by 10 degrees.
        /// </summary>
        public Vector3 ShootAdjustment = new Vector3(-10f, 0f, 0f);
        /// <summary>
        /// Child names that Init looks up: the first result is used only if it matches
        /// LauchPosition, and the second only if it matches ProjectileName.
        /// </summary>
        public string LauchPosition;
        public string ProjectileName;

        [Header("Jump Attack State")]
        public float JumpAttackRadius = 2f;

        [Header("Searching State")]
        public float SearchAreaRadius = 8f;
        /// <summary>
        /// Seconds spent searching after the target is lost before the AI falls back to patrolling.
        /// </summary>
        public float SearchingTimeout = 15f;

        [Header("Reward")]
        public GameObject Reward_UI3D;
        /// <summary>
        /// Granted with Reward_UI3D by the death coroutine when its random roll is 35 or less.
        /// </summary>
        public Welmerio_Object.Id Reward_ID;

        [HideInInspector]
        [State(StateAttribute.StateColor.White, "Patrolling State")]
        public int PatrollingStateId = 0;
        [HideInInspector]
        [State(StateAttribute.StateColor.White, "Chasing State")]
        public int ChasingStateId;
        [HideInInspector]
        [State(StateAttribute.StateColor.White, "Searching State")]
        public int SearchingStateId;
        [HideInInspector]
        [State(StateAttribute.StateColor.White, "Attacking State")]
        public int AttackingStateId;
        [HideInInspector]
        [State(StateAttribute.StateColor.White, "Waypoint State")]
        public int WaypointStateId;
        [HideInInspector]
        [Variable(Scheme.Variable.GARVALIX_VarType.Of.Float, "AI Health")]
        public int HealthVariable = -1;

        /// <summary>
        /// Current patrol waypoint. A value of -1 means none is chosen, so patrolState next heads
        /// for the nearest point.
        /// </summary>
        private int waypointIndex = -1;

        private float _patrolPointTimer;
        /// <summary>
        /// Counts down one second after the AI leaves a waypoint, so a status still reading Reached
        /// cannot stop the AI again at the point it just left.
        /// </summary>
        private float _patrolDestinationTimer;
        private bool reachedPatrolPoint = false;

        /// <summary>
        /// Target distance for this frame: the sensor distance when the target is seen, otherwise
        /// the movement component's distance. Chase, attack and projectile force all read it.
        /// </summary>
        private float _moveDistanceFromTarget;

        private float _attackTimer;
        /// <summary>
        /// Set when an attack is triggered, so it fires only once per attack state until the timer
        /// runs out.
        /// </summary>
        private bool attacked = false;

        private float _searchAreaRadius;
        private Vector3 _searchAreaCenter = Vector3.zero;
        private float _searchTimer;

        /// <summary>
        /// Yield instructions are created once and reused by every coroutine rather than allocated
        /// on each yield.
        /// </summary>
        private WaitForSeconds waitStartInit = new WaitForSeconds(0.5f),
                                sequenceWaitStart = new WaitForSeconds(1.5f);


        private WaitForEndOfFrame wframe = new WaitForEndOfFrame();

        /// <summary>
        /// Child renderers whose material value "_DissolveAmount" goes from 1 down to 0 when the AI
        /// appears and back up to 1 when it dies.
        /// </summary>
        private Renderer[] dissolver;
        private GameObject _projectileGO;

        private Transform _projectileTR;
        private Transform _launchTR;
        /// <summary>
        /// Last presence-sensor result, so the audio calls TargetInSight and LostTarget fire only
        /// when it changes.
        /// </summary>
        private bool m_mineWasInSight = false;

        public override void Init(GARVALIX _ai)
        {
            base.Init(_ai);
            _projectileGO = null;
            m_mineWasInSight = false;
            // The lookup is expected to return the launch point first and the projectile second.
            Transform[] tt = _baseAI.FindChildTransforms(LauchPosition, ProjectileName);
            if (tt != null && tt.Length > 0)
            {
                if (tt[0].name == LauchPosition)
                {
                    _launchTR = tt[0];
                }

                if (tt[1].name == ProjectileName)
                {
                    _projectileGO = tt[1].gameObject;
                    _projectileTR = tt[1];
                    // Detaching the projectile keeps it in world space, so its flight is not
                    // carried along by the AI's transform.
                    _projectileTR.SetParent(null);
                }
            }
        }

        public override void Start()
        {
            // The brain stays inactive until DelayedStart finishes, so Update does nothing for the
            // first half second.
            Active = false;
            _attackTimer = 0;
            // The search centre starts at the spawn position until a target is lost.
            _searchAreaCenter = _baseAI.AiTransform.position; 
            _baseAI.StartCoroutine(DelayedStart());
        }

        public IEnumerator DelayedStart()
        {
            yield return waitStartInit;
            // Renderers are looked up after the wait. Only the first one is set fully dissolved
            // here; the fade-in loop then writes to all of them.
            dissolver = _baseAI.FindChildRenderer();
            dissolver[0].material.SetFloat("_DissolveAmount", 1f);
            // The projectile stays hidden until the Attack animation event shows it.
            _projectileGO.SetActive(false);
            Active = true;
            AkSoundEngine.PostEvent("play_sx_npc_enemy_moonchild_idle", _baseAI.AIGameObject);
            _baseAI.StartCoroutine(AppearFromDissolver());
        }

        public IEnumerator AppearFromDissolver()
        {
            if (dissolver != null && dissolver.Length > 0)
            {
                bool cotloop = true;
                float dissolve = 1f;
                while (cotloop)
                {
                    // Dissolve falls by 0.5 per second, so the fade-in from 1 to 0 takes about two
                    // seconds. It is clamped at 0, and the loop ends after the frame that wrote 0.
                    dissolve -= Time.deltaTime * 0.5f;
                    for (int ii = 0; ii < dissolver.Length; ii++)
                    {
                        if (dissolve < 0f)
                        {
                            dissolve = 0f;
                        }

                        dissolver[ii].material.SetFloat("_DissolveAmount", dissolve);
                    }
                    yield return wframe;
                    if (dissolve <= 0f)
                    {
                        cotloop = false;
                    }
                }
            }
        }


        public override void Stop()
        {
            Active = false;
        }

        public override void Update()
        {
            if (!Active)
            {
                return;
            }

            if (_baseAI.Player.PStates.IsDead)
            {
                return;
            }

            // Once in the final state, Stop clears Active, so later frames leave at the first
            // check. Animator speed is put back to normal.
            if (CurrentState == FinalStateId)
            {
                if (Active)
                {
                    Stop();
                }
                if (_baseAI.AIAnimator.speed < 1f)
                {
                    _baseAI.AIAnimator.speed = 1f;
                }
                return;
            }

            // If the profile already marks the Moonchild as not alive, the AI goes straight to the
            // final state and fades out with give false, so no reward is rolled.
            if (Active && CurrentState != FinalStateId && !Welmerio_ProfileManager.Instance.CurrentProfile.MoonchildAlive)
            {
                ChangeState(FinalStateId);
                _baseAI.StartCoroutine(GiveRewardAndDissolve(false));
                return;
            }



            // Sight is rechecked only outside chase and attack; chasingState handles a lost target
            // itself.
            if (CurrentState != ChasingStateId && CurrentState != AttackingStateId)
            {
                checkIfInSight();
            }

            if (_baseAI.Sensor.IsTargetInSight())
            {
                _moveDistanceFromTarget = _baseAI.Sensor.GetTargetDistance();
                // While chasing or attacking, the destination follows the live sensor position
                // every frame.
                if (CurrentState == ChasingStateId || CurrentState == AttackingStateId)
                {
                    _baseAI.Movement.SetDestination(_baseAI.Sensor.GetTargetPosition());
                }
            }
            else
            {
                _moveDistanceFromTarget = _baseAI.Movement.GetDistanceFromTarget();
            }

            if (CurrentState == SearchingStateId)
            {
                searchingState();
            }
            else if (CurrentState == PatrollingStateId)
            {
                patrolState();
            }
            else if (CurrentState == ChasingStateId)
            {
                chasingState();
            }
            else if (CurrentState == AttackingStateId)
            {
                attackingState();
            }

            if (CurrentState != AttackingStateId)
            {
                _baseAI.Movement.ResumeMovement();
            }
        }

        private void searchingState()
        {
            // Leaves any patrol-point animation first, so the animator does not stay in the
            // waypoint action while searching.
            exitPatrolPoint();
            _searchAreaRadius = SearchAreaRadius;
            GARVALIX_Move.DestinationStatus ss = _baseAI.Movement.GetDestinationStatus();
            // The centre moves only when no path is pending. It is placed SearchAreaRadius ahead
            // of the AI's facing, measured from the last known target position.
            if (ss != GARVALIX_Move.DestinationStatus.Analyzing && ss != GARVALIX_Move.DestinationStatus.InProgress)
            {
                _searchAreaCenter = _baseAI.Sensor.GetLastTargetPosition() + (_baseAI.AiTransform.forward * _searchAreaRadius);
            }

            if (_searchTimer > 0f)
            {
                _searchTimer -= Time.deltaTime;
            }

            // When the timer reaches zero the AI patrols again. waypointIndex was cleared while
            // searching without sight, so patrol restarts at the nearest waypoint.
            if (_searchTimer <= 0f)
            {
                ChangeState(PatrollingStateId);
                return;
            }

            if (ss == GARVALIX_Move.DestinationStatus.Analyzing)
            {
                return;
            }

            if (ss == GARVALIX_Move.DestinationStatus.InProgress)
            {
                return;
            }

            // Picks a random point in a square around the centre, keeping the centre's height.
            // With radius 8 and centre (0,0,0), x and z each fall in -8..8. SetRandomDestination
            // marks the status Analyzing, so later frames return early until the path resolves.
            Vector3 rndPos = new Vector3(_searchAreaCenter.x + Random.Range(-_searchAreaRadius, _searchAreaRadius), _searchAreaCenter.y, _searchAreaCenter.z + Random.Range(-_searchAreaRadius, _searchAreaRadius));
            _baseAI.Movement.SetRandomDestination(rndPos);
        }

        private void exitPatrolPoint()
        {
            //If AI is in patrol point state then exit this state.
            //This check is necessary to avoid ai next state to become patrolling state.

            if (CurrentState != PatrollingStateId)
            {
                // Acts only when the current layer-0 state has the PatrolAction tag. During a
                // transition it does nothing and tries again next frame.
                if (_baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0).tagHash == patrolActionHashTag)
                {
                    if (_baseAI.AIAnimator.IsInTransition(0))
                    {
                        return;
                    }

                    _baseAI.AIAnimator.SetTrigger("ExitAction");
                }
            }
        }

        /// <summary>
        /// Tag hashes are computed once and compared with the animator's tagHash values.
        /// </summary>
        private static int damageHashTag = Animator.StringToHash("Damage"),
                            attackHashTag = Animator.StringToHash("Attack"),
                            deathHashTag = Animator.StringToHash("Death"),
                            patrolActionHashTag = Animator.StringToHash("PatrolAction");

        private void attackingState()
        {

            // Fires as soon as the state is entered, because chasingState zeroed the timer. The
            // current distance picks the jump attack (1) or the ranged attack (0).
            if (_attackTimer <= 0f && !attacked)
            {
                attacked = true;
                if (_moveDistanceFromTarget <= JumpAttackRadius)
                {
                    _baseAI.AIAnimator.SetInteger("AttackId", 1);
                    AkSoundEngine.PostEvent("play_sx_npc_enemy_moonchild_attack_jump", _baseAI.AIGameObject);
                }
                else
                {
                    _baseAI.AIAnimator.SetInteger("AttackId", 0);
                }
                _baseAI.AIAnimator.SetTrigger("Attack");
                _attackTimer = NextAttackDelay;
            }

            if (_attackTimer > 0f)
            {
                _attackTimer -= Time.deltaTime;
            }

            // With the default 4 s delay the state lasts about four seconds. Then the AI returns
            // to chasing at full speed with the projectile hidden, whether or not the shot hit.
            if (_attackTimer <= 0f)
            {
                _attackTimer = 0f;
                attacked = false;
                _projectileGO.SetActive(false);
                _baseAI.Movement.FullSpeedMovement();
                ChangeState(ChasingStateId);
            }
        }

        private void patrolState()
        {
            if (_baseAI.PatrolManager == null)
            {
                return;
            }

            // With no waypoint yet, the AI heads for the nearest one and waits for the path.
            if (waypointIndex < 0)
            {
                reachedPatrolPoint = false;
                _patrolPointTimer = PatrolStopPointDelay;
                waypointIndex = _baseAI.PatrolManager.NearestPoint(_baseAI.AiTransform.position);
                _baseAI.Movement.SetDestination(_baseAI.PatrolManager.GetPointPosition(waypointIndex));
                return;
            }

            if (waypointIndex >= 0 && !reachedPatrolPoint)
            {
                // Nothing else happens while the path is still being analyzed or followed.
                if (_baseAI.Movement.GetDestinationStatus() == GARVALIX_Move.DestinationStatus.Analyzing
                    || _baseAI.Movement.GetDestinationStatus() == GARVALIX_Move.DestinationStatus.InProgress)
                {
                    return;
                }
            }

            if (waypointIndex >= 0 && !reachedPatrolPoint)
            {
                // An unreachable waypoint is skipped in favour of the next one.
                if (_baseAI.Movement.GetDestinationStatus() == GARVALIX_Move.DestinationStatus.Unreachable)
                {
                    setNewPatrolPoint();
                    return;
                }
            }

            if (waypointIndex >= 0 && !reachedPatrolPoint && _baseAI.Movement.GetDestinationStatus() == GARVALIX_Move.DestinationStatus.Reached)
            {
                // Arrival is accepted only after the one-second leave timer has run out and
                // outside an animator transition. Then the PatrolPoint animation plays and the
                // stay timer starts.
                if (_patrolDestinationTimer <= 0f)
                {
                    if (_baseAI.AIAnimator.IsInTransition(0))
                    {
                        return;
                    }

                    _patrolPointTimer = PatrolStopPointDelay;
                    reachedPatrolPoint = true;
                    _baseAI.AIAnimator.SetTrigger("PatrolPoint");
                }
            }

            if (reachedPatrolPoint)
            {
                if (_patrolPointTimer > 0f)
                {
                    _patrolPointTimer -= Time.deltaTime;
                }

                // After PatrolStopPointDelay (10 s by default) the action is exited and the next
                // point is set. While the animator is in a transition, the exit is retried each
                // frame.
                if (_patrolPointTimer <= 0f)
                {
                    _patrolDestinationTimer = 1f;
                    if (_baseAI.AIAnimator.IsInTransition(0))
                    {
                        return;
                    }

                    _baseAI.AIAnimator.SetTrigger("ExitAction");
                    setNewPatrolPoint();
                }
            }

            if (_patrolDestinationTimer > 0f)
            {
                _patrolDestinationTimer -= Time.deltaTime;
            }
        }

        /// <summary>
        /// NextPoint is given the current index. The stay timer is reloaded and arrival is cleared,
        /// so the Reached branch can run again at the new point.
        /// </summary>
        private void setNewPatrolPoint()
        {
            _patrolPointTimer = PatrolStopPointDelay;
            waypointIndex = _baseAI.PatrolManager.NextPoint(waypointIndex);
            _baseAI.Movement.SetDestination(_baseAI.PatrolManager.GetPointPosition(waypointIndex));
            reachedPatrolPoint = false;
        }

        private void chasingState()
        {
            // The whole frame is skipped while the animator is blending.
            if (_baseAI.AIAnimator.IsInTransition(0))
            {
                return;
            }

            if (!_baseAI.Sensor.IsTargetInSight())
            {
                lostTargetGoSearch();
                return;
            }

            if (float.IsInfinity(_moveDistanceFromTarget))
            {
                return;
            }

            exitPatrolPoint();
            // Zeroing the timer makes attackingState fire immediately on entry.
            _attackTimer = 0f;
            if (_moveDistanceFromTarget > 0f && canPerformAction())
            {
                // The second test matters only when JumpAttackRadius exceeds AttackRadius. With
                // the defaults 3 and 2, any distance in (0, 3] qualifies.
                if (_moveDistanceFromTarget <= AttackRadius || _moveDistanceFromTarget <= JumpAttackRadius)
                {
                    if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing || Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.PauseMenu)
                    {
                        if (isFacingTarget(Welmerio_PlayerControl.Instance.PComponents.PTransform))
                        {
                            ChangeState(AttackingStateId);
                            return;
                        }
                    }

                    // If the AI is not facing the player, or the game is neither playing nor
                    // paused, it stays in chasing.
                    ChangeState(ChasingStateId);
                    return;
                }
            }
        }

        private void lostTargetGoSearch()
        {
            _searchTimer = SearchingTimeout;
            // Uses _searchAreaRadius as last set by searchingState. It is 0 until the first
            // search, so the first centre is exactly the last known target position.
            _searchAreaCenter = _baseAI.Sensor.GetLastTargetPosition() + (_baseAI.AiTransform.forward * _searchAreaRadius);
            ChangeState(SearchingStateId);
        }

        /// <summary>
        /// Actions are blocked while layer 0 is in a state tagged Damage, Attack or Death.
        /// </summary>
        private bool canPerformAction()
        {
            var isIn = _baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0);

            if (isIn.tagHash == damageHashTag)
            {
                return false;
            }

            if (isIn.tagHash == attackHashTag)
            {
                return false;
            }

            if (isIn.tagHash == deathHashTag)
            {
                return false;
            }

            return true;
        }

        private void checkIfInSight()
        {
            // Casts with "as" and reads it without a null check, so the sensor must be a
            // GARVALIX_SensorPresenceGroup.
            var presWatcher = (_baseAI.Sensor as Sensor.GARVALIX_SensorPresenceGroup);
            if (presWatcher.MyTargetInsight)
            {
                if (m_mineWasInSight == false)
                {
                    m_mineWasInSight = true;
                    if (Welmerio_MoonchildAudio.Instance != null)
                    {
                        Welmerio_MoonchildAudio.Instance.TargetInSight();
                    }
                }
            }
            else
            {
                if (presWatcher.MyTargetInsight == false && m_mineWasInSight == true)
                {
                    m_mineWasInSight = false;
                    if (Welmerio_MoonchildAudio.Instance != null)
                    {
                        Welmerio_MoonchildAudio.Instance.LostTarget();
                    }
                }
            }


            if (_baseAI.Sensor.IsTargetInSight())
            {
                ChangeState(ChasingStateId);
                _baseAI.Movement.SetDestination(Welmerio_PlayerControl.Instance.PComponents.PTransform.position);
            }
            else
            {
                // Outside patrol, losing sight clears the waypoint, so patrol resumes at the
                // nearest point.
                if (CurrentState != PatrollingStateId)
                    waypointIndex = -1;
            }
        }

        private void resetTimers()
        {
            _attackTimer = 0f;
            _patrolPointTimer = 0f;
        }
        public override void ReceiveDamage(Welmerio_Damage damageObj)
        {

            // Hits that land while the Damage-tagged state plays are ignored.
            if (_baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0).tagHash == damageHashTag)
            {
                return;
            }

            float health = _baseAI.GetFloatVariable(HealthVariable);
            health -= damageObj.Damage;
            _baseAI.UpdateVariable(HealthVariable, health);
            // At zero or below the AI dies instead of playing the hurt reaction. For example,
            // health 30 taking 30 damage dies.
            if (health <= 0f)
            {
                this.Die();
                return;
            }
            _baseAI.AIAnimator.SetTrigger("Damage");
            AkSoundEngine.PostEvent("play_sx_npc_enemy_moonchild_takedamage", _baseAI.AIGameObject);
        }

        public override void Die()
        {
            // LostTarget is sent on every call. The rest runs only on the first call that reaches
            // the final state.
            if (Welmerio_MoonchildAudio.Instance != null)
            {
                Welmerio_MoonchildAudio.Instance.LostTarget();
            }

            if (CurrentState != FinalStateId)
            {
                ChangeState(FinalStateId);
                _baseAI.Movement.Stop();
                _baseAI.Sensor.Stop();
                _baseAI.AIAnimator.SetTrigger("Die");
                // Runs with the default give true, so a reward roll follows the fade.
                _baseAI.StartCoroutine(GiveRewardAndDissolve());
                AkSoundEngine.PostEvent("play_sx_npc_enemy_moonchild_die_yell", _baseAI.AIGameObject);
                if (Welmerio_Achievements.Instance != null)
                {
                    Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.MOONCHILD_DEATH);
                }
            }
        }

        protected override void onStateChanged(int oldState, int newState)
        {
            // The final state stops the sensor and movement and skips the animator and rotation
            // updates below.
            if (newState == FinalStateId)
            {
                _baseAI.Sensor.Stop();
                _baseAI.Movement.Stop();
                return;
            }
            else if (newState == ChasingStateId || newState == SearchingStateId)
            {
                // Searching sets the Chasing animator bool just as chasing does; patrol and attack
                // clear it.
                if (!_baseAI.AIAnimator.GetBool("Chasing"))
                {
                    _baseAI.AIAnimator.SetBool("Chasing", true);
                }
            }
            else
            {
                if (_baseAI.AIAnimator.GetBool("Chasing"))
                {
                    _baseAI.AIAnimator.SetBool("Chasing", false);
                }
            }

            // Rotation is re-enabled for every state except attack, because PreShoot turns it off
            // during the shot.
            if (newState != AttackingStateId)
            {
                _baseAI.Movement.UpdateRotation(true);
            }
        }

        public override void OnTriggerEnter(Collider other)
        {
            if (CurrentState == FinalStateId)
            {
                return;
            }

            var isIn = _baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0);

            // Melee damage of 30 is dealt only while the current layer-0 state is tagged Attack
            // and not blending. The collider argument is not examined, and the damage goes to the
            // player instance.
            if (_baseAI.AIAnimator.IsInTransition(0) || isIn.tagHash != attackHashTag)
            {
                return;
            }

            Welmerio_Damage damageObj;
            damageObj = new Welmerio_Damage();
            damageObj.Origin = _baseAI.AiTransform;
            damageObj.Damage = 30;
            damageObj.DamageId = Welmerio_Damage.DamageType.Melee;

            Welmerio_PlayerControl.Instance.PDamage.ReceiveDamage(damageObj);
        }

        public override void OnAnimatorEventReceived(string eventId)
        {
            // Animator events are ignored unless the game is in the Playing state.
            if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing) { return; }
            if (eventId == "Walk")
            {
                if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Cutscene)
                {
                    AkSoundEngine.PostEvent("play_sx_npc_enemy_moonchild_walk", _baseAI.AIGameObject);
                }
                return;
            }
            if (eventId == "Run")
            {
                if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Cutscene)
                {
                    AkSoundEngine.PostEvent("play_sx_npc_enemy_moonchild_run", _baseAI.AIGameObject);
                }
                return;
            }
            if (eventId == "PreShoot")
            {
                _baseAI.Movement.UpdateRotation(false);
                return;
            }

            if (eventId == "Attack")
            {
                float forceMultiplier = ProjectileForce;
                // Targets beyond AttackRadius get a stronger shot. With force 50 and radius 3, a
                // target at distance 4 gives 75.
                if (_moveDistanceFromTarget > AttackRadius)
                {
                    forceMultiplier = forceMultiplier * 1.5f;
                }
                _projectileGO.SetActive(true);
                _projectileTR.position = _launchTR.position;
                _projectileTR.rotation = _launchTR.rotation;
                Rigidbody pRigid = _projectileGO.GetComponent<Rigidbody>();
                // Aims from the launch point straight at the player's position, then tilts by
                // ShootAdjustment. Velocity is set directly, so the projectile's mass plays no
                // part.
                Vector3 DirectionToTarget = Welmerio_PlayerControl.Instance.PComponents.PTransform.position - _launchTR.position;
                _projectileTR.forward = DirectionToTarget;
                _projectileTR.rotation *= Quaternion.Euler(ShootAdjustment);
                pRigid.velocity = _projectileTR.forward * forceMultiplier;
                AkSoundEngine.PostEvent("play_sx_npc_enemy_moonchild_attack_spit", _baseAI.AIGameObject);
                AkSoundEngine.PostEvent("play_sx_npc_enemy_moonchild_attack_yell", _baseAI.AIGameObject);
            }
        }

        public IEnumerator GiveRewardAndDissolve(bool give = true)
        {
            // Waits 1.5 s only when the profile still marks the Moonchild alive. The
            // profile-driven path in Update fades out at once.
            if (Welmerio_ProfileManager.Instance.CurrentProfile.MoonchildAlive)
                yield return sequenceWaitStart;
            yield return wframe;
            if (dissolver != null && dissolver.Length > 0)
            {
                bool cotloop = true;
                float dissolve = 0f;
                while (cotloop)
                {
                    if (dissolver == null || dissolver.Length < 1)
                    {
                        break;
                    }

                    // Dissolve rises by 0.5 per second, so the fade-out takes about two seconds.
                    dissolve += Time.deltaTime * 0.5f;
                    for (int ii = 0; ii < dissolver.Length; ii++)
                    {
                        if (dissolve > 1f)
                        {
                            dissolve = 1f;
                        }

                        dissolver[ii].material.SetFloat("_DissolveAmount", dissolve);
                    }
                    yield return wframe;
                    if (dissolve >= 1f)
                    {
                        cotloop = false;
                    }
                }
            }
            dissolver = null;
            yield return wframe;
            if (give)
            {
                // Random.Range with ints excludes the maximum, so the roll is 0..100. Thirty-six
                // of those 101 values are 35 or less, about a 36% chance.
                int randomNum = Random.Range(0, 101);
                if (randomNum <= 35)
                {
                    _baseAI.Player.PActions.ReceiveReward(Reward_UI3D, Reward_ID);
                }
                yield return wframe;
            }

            // The AI object is destroyed whether or not a reward was given.
            Object.Destroy(_baseAI.AIGameObject);
        }
    }
}
