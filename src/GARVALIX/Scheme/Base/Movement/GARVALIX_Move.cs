/*
 * Serves as the base for AI movement components stored as ScriptableObject assets. Init binds the
 * mover to its AI and, for the Unity navmesh option, fetches the NavMeshAgent from the AI's
 * object. The class holds the current destination and its DestinationStatus, plus movement,
 * rotation and slow-down flags that brains toggle. Concrete movers supply Start, Update, Stop and
 * the distance queries.
 */
using UnityEngine;
using System;

namespace GARVALIX.Scheme.Base.Movement
{
    [Serializable]
    public abstract class GARVALIX_Move : ScriptableObject
    {
        public enum NavigationType
        {
            None,
            UnityNavmesh,
            AStarPathFinder
        }

        [SerializeField]
        public NavigationType NavigationSystem;

        [Header("Gravity")]
        public bool ApplyGravity = true;
        public float GravityForce = 12f;

        /// <summary>
        /// Kept out of serialization; Init sets it back to true.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public bool Active = true;

        protected GARVALIX _baseAI;
        protected bool movementActive = true;
        protected bool updateRotation = true;
        protected bool slowDownMovement = false;
        protected Vector3 _destination = Vector3.zero;
        protected DestinationStatus _destinationSts;
        protected UnityEngine.AI.NavMeshAgent _unityNavAgent;

        public void Init(GARVALIX _ai)
        {
            this._baseAI = _ai;
            Active = true;

            if (NavigationSystem == NavigationType.UnityNavmesh)
            {
                // A missing agent is only logged, and _unityNavAgent is then stored as null.
                UnityEngine.AI.NavMeshAgent navAgent = _baseAI.gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
                if (navAgent == null)
                {
                    UnityEngine.Debug.LogError(_baseAI.name + " does not have NavMeshAgent component.");
                }
                _unityNavAgent = navAgent;
            }
        }

        public void UpdateRotation(bool yes)
        {
            updateRotation = yes;
        }

        /// <summary>
        /// These setters only flip the stored flags; nothing moves here.
        /// </summary>
        public void SlowDownMovement()
        {
            if (!slowDownMovement)
            {
                slowDownMovement = true;
            }
        }

        public void FullSpeedMovement()
        {
            if (slowDownMovement)
            {
                slowDownMovement = false;
            }
        }

        public void StopMovement()
        {
            if (movementActive == true)
            {
                movementActive = false;
            }
        }

        public void ResumeMovement()
        {
            if (movementActive == false)
            {
                movementActive = true;
            }
        }

        public enum DestinationStatus
        {
            Idle,
            Analyzing,
            Unreachable,
            InProgress,
            Reachable,
            Reached
        }

        public abstract void Start();

        public abstract void Update();

        public abstract void Stop();

        /// <summary>
        /// The base version sets only the target and leaves the status unchanged.
        /// </summary>
        public virtual void SetDestination(Vector3 target)
        {
            _destination = target;
        }

        public virtual void SetRandomDestination(Vector3 target)
        {
            // Marks the status Analyzing at once, so callers polling GetDestinationStatus hold off
            // until the status changes.
            _destinationSts = DestinationStatus.Analyzing;
            _destination = target;
        }

        public virtual bool ReachedDestination()
        {
            // True only for Reached; Reachable does not count.
            if (_destinationSts == DestinationStatus.Reached)
            {
                return true;
            }
            return false;
        }

        public virtual DestinationStatus GetDestinationStatus()
        {
            return _destinationSts;
        }

        public abstract float GetDistanceFromTarget();

        public abstract float GetMinimumDistanceFromTarget();

        public virtual void OnAnimatorMove()
        {
            return;
        }

        public virtual void OnDrawGizmos()
        {
            // Draws a 0.7-unit sphere at the destination at 40% alpha: a yellow wire while
            // Analyzing, a red wire when Unreachable, and solid green while InProgress. Other
            // statuses draw nothing.
            Color gizmoColor = Color.green;

            if (_destinationSts == DestinationStatus.Analyzing)
            {
                gizmoColor = Color.yellow;
                gizmoColor.a = 0.4f;
                Gizmos.color = gizmoColor;
                Gizmos.DrawWireSphere(_destination, 0.7f);
            }

            if (_destinationSts == DestinationStatus.Unreachable)
            {
                gizmoColor = Color.red;
                gizmoColor.a = 0.4f;
                Gizmos.color = gizmoColor;
                Gizmos.DrawWireSphere(_destination, 0.7f);
            }

            if (_destinationSts == DestinationStatus.InProgress)
            {
                gizmoColor = Color.green;
                gizmoColor.a = 0.4f;
                Gizmos.color = gizmoColor;
                Gizmos.DrawSphere(_destination, 0.7f);
            }
        }
    }
}
