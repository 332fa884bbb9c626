/*
 * Drives an animated character along a NavMesh path: the NavMeshAgent plans and steers, while the
 * transform and Rigidbody keep control of the real position. The agent's steering is turned into
 * the animator's "Forward" and "Turn" parameters. Start configures the agent and enables it one
 * frame later. Each Update keeps the agent on the NavMesh, resolves any pending destination
 * request, then runs updateMovement, which feeds updateAnimator and the optional extra turn.
 * SetRandomDestination only queues a target; Update accepts it once a path can be calculated, or
 * marks it unreachable after a timeout. A _destination of Vector3.zero means no destination.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.AI;

namespace GARVALIX.Scheme.Base.Movement
{
    [Serializable]
    public class GARVALIX_MoveAnimator : GARVALIX_Move
    {
        /// <summary>
        /// Used as the agent's stopping distance: once the remaining path is this short, the
        /// destination counts as reached.
        /// </summary>
        public float CloseThreshold = 2.0f;

        /// <summary>
        /// Damping time passed to Animator.SetFloat for Forward; larger values make the blend
        /// follow the steering more slowly.
        /// </summary>
        public float ForwardSmooth = 0.1f;

        public float TurningSmooth = 0.1f;

        public bool ExtraRotation = true;

        public bool OnlyGroundedGravity = true;

        /// <summary>
        /// Turn rates in degrees per second, blended by the forward amount in
        /// applyExtraTurnRotation: the stationary rate applies at Forward 0 and the moving rate at
        /// Forward 1.
        /// </summary>
        [SerializeField]
        private float m_MovingTurnSpeed = 360;

        [SerializeField]
        private float m_StationaryTurnSpeed = 180;

        [SerializeField]
        private float m_AnimSpeedMultiplier = 1f;

        /// <summary>
        /// Total gravity as a multiple of Physics.gravity; handleAirMovement adds only the part
        /// above 1x.
        /// </summary>
        [Range(1f, 4f)]
        [SerializeField]
        private float m_GravityMultiplier = 2f;

        [SerializeField]
        private float m_GroundCheckDistance = 0.1f;

        /// <summary>
        /// Seconds a requested destination may stay in Analyzing before it is marked Unreachable.
        /// </summary>
        [SerializeField]
        private float m_AnalisysTimeOut = 2f;

        private WaitForEndOfFrame wframe = new WaitForEndOfFrame();

        /// <summary>
        /// Candidate destination and its scratch path, kept apart from _destination until a path to
        /// the candidate is found.
        /// </summary>
        private NavMeshPath _destinationAnalisysPath;

        private Vector3 _destinationAnalisys;

        private float _analisysTimer;

        private float m_TurnAmount;

        private float m_ForwardAmount;

        private bool m_IsGrounded;

        private Vector3 m_GroundNormal;

        public override void Start()
        {
            _unityNavAgent.stoppingDistance = CloseThreshold;
            _unityNavAgent.autoTraverseOffMeshLink = false;
            _unityNavAgent.updateRotation = true;
            // The agent only plans and steers: with updatePosition off it never moves the
            // transform, and updateMovement writes the real position back into it every frame.
            _unityNavAgent.updatePosition = false;
            _unityNavAgent.enabled = false;
            _baseAI.AiRigidBody.isKinematic = false;
            // Physics may move the body but not tip it; rotation comes from the agent and
            // applyExtraTurnRotation.
            _baseAI.AiRigidBody.constraints = RigidbodyConstraints.FreezeRotation;

            _baseAI.StartCoroutine(DelayedStart());
        }

        public IEnumerator DelayedStart()
        {
            yield return wframe;

            _unityNavAgent.enabled = true;
        }


        public override void Update()
        {
            if (!Active) { return; }

            if (_baseAI.AIAnimator == null)
            {
                return;
            }

            // An enabled agent that is off the NavMesh is disabled for this frame. In every other
            // case the agent is enabled, so one disabled on an earlier frame gets another attempt,
            // and the check below skips the frame if it is still off the mesh.
            if (_unityNavAgent.enabled && !_unityNavAgent.isOnNavMesh)
            {
                _unityNavAgent.enabled = false;
            }
            else
                _unityNavAgent.enabled = true;

            if (!_unityNavAgent.enabled || !_unityNavAgent.isOnNavMesh)
            { return; }


            if (NavigationSystem == NavigationType.UnityNavmesh)
            {
                // While time remains, a path to the candidate is tried every frame. With the 2 s
                // timeout at 60 fps, that is about 120 attempts before the status drops to
                // Unreachable.
                if (_destinationSts == DestinationStatus.Analyzing)
                {
                    if (_analisysTimer > 0f)
                    {
                        _analisysTimer -= Time.deltaTime;
                    }

                    if (_analisysTimer <= 0f)
                    {
                        if (_destinationSts == DestinationStatus.Analyzing)
                        {
                            _destinationSts = DestinationStatus.Unreachable;
                        }
                    }
                    else
                    {
                        if (_unityNavAgent.CalculatePath(_destinationAnalisys, _destinationAnalisysPath))
                        {
                            // On success the candidate becomes the live destination that
                            // updateMovement passes to SetDestination.
                            _destination = _destinationAnalisys;
                            _destinationSts = DestinationStatus.Reachable;
                        }
                        else
                        {
                            _destinationSts = DestinationStatus.Analyzing;
                        }
                    }
                }

                updateMovement();

                if (ApplyGravity && _baseAI.AiRigidBody != null)
                {
                    // The extra downward acceleration is added only while the animator's damped
                    // Forward value is above 0.1.
                    if (_baseAI.AIAnimator.GetFloat("Forward") > 0.1f)
                    {
                        _baseAI.AiRigidBody.AddForce(vtGvForce * GravityForce, ForceMode.Acceleration);
                    }
                }
            }
        }

        public override void Stop()
        {
            if (Active)
            {
                Active = false;

                // Update returns at its first check once Active is false, so it cannot re-enable
                // the agent.
                if (_unityNavAgent.enabled)
                {
                    _unityNavAgent.enabled = false;
                }
            }
        }

        public override float GetDistanceFromTarget()
        {
            float rd = 0f;

            // Any exception from reading remainingDistance is reported as 0. updateMovement treats
            // 0 as within stopping distance, and so as Reached unless analysis is pending.
            try
            {
                rd = _unityNavAgent.remainingDistance;
            }
            catch (Exception)
            {
                rd = 0f;
            }

            return rd;
        }

        public override float GetMinimumDistanceFromTarget()
        {
            return CloseThreshold;
        }

        public override void OnAnimatorMove()
        {
        }

        public override void SetRandomDestination(Vector3 target)
        {
            // Only queues the target: _destination keeps its old value until Update finds a path,
            // and each request gets a new path object.
            _destinationAnalisys = target;
            _destinationAnalisysPath = new UnityEngine.AI.NavMeshPath();
            _analisysTimer = m_AnalisysTimeOut;
            _destinationSts = DestinationStatus.Analyzing;
        }

        private void updateMovement()
        {
            // The agent does not move the transform, so its simulated position is replaced with
            // the real one before steering is read.
            _unityNavAgent.nextPosition = _baseAI.AiTransform.position;

            if (_destination != Vector3.zero)
            {
                _unityNavAgent.SetDestination(_destination);
            }

            Vector3 move = Vector3.zero;

            // Within stopping distance, move stays zero, so Forward and Turn ease toward 0 through
            // the animator damping. A pending Analyzing status is never overwritten here.
            if (GetDistanceFromTarget() > _unityNavAgent.stoppingDistance)
            {
                if (_destinationSts != DestinationStatus.Analyzing)
                {
                    _destinationSts = DestinationStatus.InProgress;
                }

                move = _unityNavAgent.desiredVelocity;
            }
            else if (_destinationSts != DestinationStatus.Analyzing)
            {
                _destinationSts = DestinationStatus.Reached;
            }

            // Clamping to length 1 makes full speed map to a Forward of 1.
            if (move.magnitude > 1f)
            {
                move.Normalize();
            }

            // In local space, +z is ahead and +x is right. For example, a move of (0.7, 0, 0.7)
            // gives Turn = atan2(0.7, 0.7) ≈ 0.785 rad and Forward = 0.7.
            move = _baseAI.AiTransform.InverseTransformDirection(move);
            move = Vector3.ProjectOnPlane(move, m_GroundNormal);

            // This updateRotation is the base-class flag, separate from the agent's own
            // updateRotation. The agent's rotation is switched off while the flag is false and
            // switched back on below when it is true.
            if (updateRotation)
            {
                m_TurnAmount = Mathf.Atan2(move.x, move.z);
            }
            else
            {
                m_TurnAmount = 0f;

                if (_unityNavAgent.updateRotation)
                {
                    _unityNavAgent.updateRotation = false;
                }
            }

            m_ForwardAmount = move.z;

            if (updateRotation)
            {
                if (ExtraRotation)
                {
                    applyExtraTurnRotation();
                }

                if (!_unityNavAgent.updateRotation)
                {
                    _unityNavAgent.updateRotation = true;
                }
            }


            if (OnlyGroundedGravity)
            {
                if (!m_IsGrounded)
                {
                    handleAirMovement();
                }
            }
            else
            {
                handleAirMovement();
            }

            updateAnimator(move);
        }

        private void updateAnimator(Vector3 move)
        {
            // These base-class flags change only the value sent to the animator; the extra turn
            // has already used the unmodified forward amount.
            if (!movementActive)
            {
                m_ForwardAmount = 0f;
            }

            if (slowDownMovement)
            {
                if (m_ForwardAmount > 0.5f)
                {
                    m_ForwardAmount = 0.5f;
                }
            }

            _baseAI.AIAnimator.SetFloat("Forward", m_ForwardAmount, ForwardSmooth, Time.deltaTime);
            _baseAI.AIAnimator.SetFloat("Turn", m_TurnAmount, TurningSmooth, Time.deltaTime);

            if (m_IsGrounded && move.magnitude > 0f)
            {
                _baseAI.AIAnimator.speed = m_AnimSpeedMultiplier;
            }
            else
            {
                _baseAI.AIAnimator.speed = 1f;
            }
        }

        private void applyExtraTurnRotation()
        {
            // Mathf.Lerp clamps its factor to 0..1. With the defaults and Forward 0.5 the rate is
            // 270, so a Turn of 0.785 rotates about 4.2 degrees in a 0.02 s frame.
            float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
            _baseAI.AiTransform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
        }

        static readonly Vector3 vtGvForce = new Vector3(0, -1, 0);

        private void CheckGroundStatus()
        {
            RaycastHit hitInfo;

            if (Physics.Raycast(_baseAI.AiTransform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, m_GroundCheckDistance))
            {
                m_GroundNormal = hitInfo.normal;
                m_IsGrounded = true;
                _baseAI.AIAnimator.applyRootMotion = true;
            }
            else
            {
                m_IsGrounded = false;
                m_GroundNormal = Vector3.up;
                _baseAI.AIAnimator.applyRootMotion = false;
            }
        }

        private void handleAirMovement()
        {
            // Physics already applies normal gravity, so only the surplus is added: with
            // multiplier 2 and gravity (0, -9.81, 0), the extra is (0, -9.81, 0). AddForce uses
            // ForceMode.Force here, so the resulting acceleration is this value divided by the
            // body's mass.
            Vector3 extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
            _baseAI.AiRigidBody.AddForce(extraGravityForce);
        }
    }
}
