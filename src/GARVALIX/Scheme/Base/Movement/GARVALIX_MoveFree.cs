/*
 * Moves an AI straight toward _destination without a NavMesh by writing the Rigidbody's velocity
 * each frame, and turns it to face the destination at the chosen rate. Speeds and distances are
 * float variables on the owning AI, looked up through the VariableId fields. Update does nothing
 * until the max and min speed ids are set and a non-zero destination exists, and it moves only
 * when NavigationSystem is None. _calculateFreeMovementSpeed ramps _curSpeed up, down or to a stop
 * by distance and sets the destination status, and UpdateFreeMovement applies that speed along the
 * normalized direction.
 */
using System;

using UnityEngine;

using GARVALIX.Scheme;

namespace GARVALIX.Scheme.Base.Movement
{
    [Serializable]
    public class GARVALIX_MoveFree : GARVALIX_Move
    {
        private float _accDistance;

        private float _curSpeed;

        private float _distanceToTarget;

        /// <summary>
        /// Speed change per second for both speeding up and slowing down; braking near the target
        /// uses three times this rate.
        /// </summary>
        private float _acceleration = 2f;

        private Vector3 _direction = Vector3.zero;

        private Vector3 _velocity = Vector3.zero;

        private Vector3 _lookAt = Vector3.zero;

        public enum Rotation
        {
            Slow,
            Smooth,
            Instantly,
        }

        public Rotation RotationType = Rotation.Smooth;

        [HideInInspector]
        public int MaxSpeedVariableId = -1;

        [HideInInspector]
        public int MinSpeedVariableId = -1;

        [HideInInspector]
        public int CloseThresholdVariableId = -1;

        [HideInInspector]
        public int DecelerationVariableId = -1;

        public override void Start()
        {
            // The smoothed look point starts at the world origin raised to the AI's height and is
            // then blended toward the destination.
            _lookAt = new Vector3(0f, _baseAI.AiTransform.position.y ,0f);
            _baseAI.AiRigidBody.isKinematic = false;
            // Only rotation about the vertical axis is left free to physics.
            _baseAI.AiRigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }

        public override void Update()
        {
            if (!Active) { return; }

            if (MaxSpeedVariableId < 0 || MinSpeedVariableId < 0 || _destination == Vector3.zero) { return; }

            if (NavigationSystem == NavigationType.None)
            {
                UpdateFreeMovement();
            }
        }

        public override void Stop()
        {
            Active = false;
        }

        public override float GetDistanceFromTarget()
        {
            return _distanceToTarget;
        }

        public override float GetMinimumDistanceFromTarget()
        {
            return _baseAI.GetFloatVariable(CloseThresholdVariableId);
        }

        private void UpdateFreeMovement()
        {
            // The direction keeps its height difference, and the velocity written below replaces
            // the body's whole velocity, including whatever gravity added since the last frame.
            _direction = _destination - _baseAI.AiTransform.position;
            float dSize = _direction.magnitude;
            _direction.Normalize();

            _calculateFreeMovementSpeed();
            _baseAI.AiRigidBody.velocity = _velocity;

            Vector3 lp = _destination;
            lp.y = _baseAI.AiTransform.position.y;

            // The Lerp factors apply per frame. At 0.02 s, Slow closes 1% of the gap to the level
            // target point, Smooth closes 6%, and Instantly snaps to it.
            if (RotationType == Rotation.Slow)
            {
                _lookAt = Vector3.Lerp(_lookAt, lp, 0.5f * Time.deltaTime);
            }
            else if (RotationType == Rotation.Smooth)
            {
                _lookAt = Vector3.Lerp(_lookAt, lp, 3f * Time.deltaTime);
            }
            else
            {
                _lookAt = lp;
            }

            _baseAI.AiTransform.LookAt(_lookAt);
        }

        private void _calculateFreeMovementSpeed()
        {
            if (_destination == Vector3.zero)
            {
                _destinationSts = DestinationStatus.Idle;

                if (_curSpeed > 0)
                {
                    _curSpeed -= _acceleration * 3f * Time.deltaTime;
                    _velocity = _curSpeed * _direction;
                }
                else
                {
                    _curSpeed = 0;
                    _velocity = Vector3.zero;
                }
            }
            else
            {
                float maxSpeed = _baseAI.GetFloatVariable(MaxSpeedVariableId);
                float minSpeed = _baseAI.GetFloatVariable(MinSpeedVariableId);
                float closeThreshold = _baseAI.GetFloatVariable(CloseThresholdVariableId);
                float deceleration = _baseAI.GetFloatVariable(DecelerationVariableId);
                float decelerationDistance = 0f;

                _distanceToTarget = Vector3.Distance(_baseAI.AiTransform.position, _destination);
                // Distance needed to go from min to max speed at constant acceleration, (v² − u²)
                // / 2a. With max 6, min 2 and acceleration 2 it is (36 − 4) / 4 = 8. The
                // deceleration variable is added as extra distance, so with a deceleration of 3,
                // slowing starts inside 11.
                _accDistance = (maxSpeed * maxSpeed - minSpeed * minSpeed) / (_acceleration * 2);
                decelerationDistance = _accDistance + deceleration;

                // Far from the target, speed rises while it is below max. Inside the slowing zone
                // but beyond the deceleration distance, speed falls while it is above min.
                if ((_distanceToTarget > decelerationDistance) && (_curSpeed < maxSpeed))
                {
                    _destinationSts = DestinationStatus.InProgress;
                    _curSpeed = _curSpeed + _acceleration * Time.deltaTime;
                }
                else if ((_distanceToTarget < decelerationDistance) && (_curSpeed > minSpeed) && (_distanceToTarget > deceleration))
                {
                    _destinationSts = DestinationStatus.InProgress;
                    _curSpeed = _curSpeed - _acceleration * Time.deltaTime;
                }
                else if (_distanceToTarget < closeThreshold)
                {
                    if (_curSpeed > 0)
                    {
                        _curSpeed -= _acceleration * 3f * Time.deltaTime;
                    }

                    if (_curSpeed < minSpeed)
                    {
                        _destinationSts = DestinationStatus.Reached;
                    }
                }
                else
                {
                    // Any other case, such as cruising at max or holding min inside the slowing
                    // zone, keeps the speed, lifting it just above min if it has dropped lower.
                    if (_curSpeed < minSpeed)
                    {
                        _curSpeed = minSpeed + _acceleration * Time.deltaTime;
                    }

                    _destinationSts = DestinationStatus.InProgress;
                }
                
                _velocity = _curSpeed * _direction;
            }
        }
    }
}
