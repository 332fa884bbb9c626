/*
 * Gives the AI sight by casting a fan of rays from a named child transform across FovAngle, up to
 * FovMaxDistance, against ValidLayers. On sweep frames, paced by UpdateFrequency, any ray whose
 * first hit carries EnemyTag marks the enemy as seen. The result is written into the owning AI's
 * variables: a bool under InSightVariableId and the hit object's position under
 * TargetPosVariableId. The query methods read those variables back, while the previous position
 * and the hit distance are kept in fields. With DebugActive, every ray of a sweep is drawn, red on
 * the enemy and cyan otherwise.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GARVALIX.Scheme;

namespace GARVALIX.Scheme.Base.Sensor
{
    [Serializable]
    public class GARVALIX_SensorVision : GARVALIX_Sensor
    {
        /// <summary>
        /// How often the vision detection occurs
        /// </summary>
        public enum Frequency
        {
            ///Very Slow - 0.2 seconds
            VerySlow,
            ///Slow - 0.1 seconds
            Slow,
            ///Normal - Every frame
            Normal,
        }

        /// <summary>
        /// Applied in Update as rays per degree of field of view: Low 0.2, Normal 0.5, High 1,
        /// Ultra 2.
        /// </summary>
        public enum RayQuality
        {
            ///Low - 20% Ray Quantity
            Low,
            ///Normal - 50% Ray Quantity
            Normal,
            ///High - 100% Ray Quantity
            High,
            ///Ultra - 200% Ray Quantity
            Ultra,
        }
        
        [HideInInspector]
        [NonSerialized]
        public Transform VisionTransform;

        #region PUBLIC_VARS

        [Header("Vision / Field of view")]
        public Frequency UpdateFrequency = Frequency.Normal;

        public RayQuality Quality = RayQuality.Normal;

        [Range(10, 360)]
        public int FovAngle = 90;

        [Range(1, 500)]
        public float FovMaxDistance = 15f;

        [HideInInspector]
        public string VisionOriginTransformName = "_Sensor";

        [Header("Detection")]
        public LayerMask ValidLayers;

        [HideInInspector]
        public string EnemyTag;

        [HideInInspector]
        public int EnemyTagIndex;

        [HideInInspector]
        public int InSightVariableId = -1;

        [HideInInspector]
        public int TargetPosVariableId = -1;

        #endregion PUBLIC_VARS

        #region PRIVATE_VARS
        /// <summary>
        /// Rays per degree; the angle step between rays is its inverse, so 0.5 gives one ray every
        /// 2 degrees.
        /// </summary>
        private float _visionQuality = 0.5f;

        private Vector3 _lastEnemyPosition = Vector3.zero;
        /// <summary>
        /// _lastQuality and _lastFov cache the settings the ray count was computed for. _lastFov
        /// starts at 0 while FovAngle is at least 10, so the first sweep always computes the count.
        /// </summary>
        private RayQuality _lastQuality;

        private float _lastFov;

        private float _firstFovAngle;

        private int _totalRays;

        private float _curAngle;

        /// <summary>
        /// Seconds left until the next sweep; 0 or less means the next Update sweeps.
        /// </summary>
        private float _updateFreq;

        private Vector3 _direction;

        private RaycastHit _hit;

        private float _targetDistance;

        /// <summary>
        /// Rays of the current sweep, kept only for drawing while DebugActive is set.
        /// </summary>
        private List<RaycastHit> _hits;

        #endregion PRIVATE_VARS

        #region DESIGNER

        public override void Start()
        {
            // Unlike the presence sensors, vision is active right away.
            Active = true;
            _hits = new List<RaycastHit>();

            /// Search for the vision origin Transform
            Transform v = _findVisionObject(VisionOriginTransformName);
            VisionTransform = v;

            if (v == null)
            {
                Debug.LogError(_baseAI.name + " has no " + VisionOriginTransformName + " Transform child");
            }
        }

        public override void Update()
        {
            if (!Active || VisionTransform == null)
            {
                return;
            }

            // Without both variable ids there is nowhere to store results, so nothing is cast.
            if (InSightVariableId < 0 || TargetPosVariableId < 0) { return; }

            switch (Quality)
            {
                case RayQuality.Low:
                    _visionQuality = 0.2f;
                    break;
                case RayQuality.Normal:
                    _visionQuality = 0.5f;
                    break;
                case RayQuality.High:
                    _visionQuality = 1f;
                    break;
                case RayQuality.Ultra:
                    _visionQuality = 2f;
                    break;
            }

            // Once the countdown is spent it is reloaded: VerySlow 0.2 s, Slow 0.1 s, and Normal 0
            // for a sweep every frame. Slow at 0.02 s per frame returns early for about four
            // frames and sweeps roughly every fifth.
            if (_updateFreq <= 0f)
            {
                switch (UpdateFrequency)
                {
                    case Frequency.VerySlow:
                        _updateFreq = 0.2f;
                        break;
                    case Frequency.Slow:
                        _updateFreq = 0.1f;
                        break;
                    case Frequency.Normal:
                        _updateFreq = 0f;
                        break;
                }
            }

            // The debug list is cleared before the early return, so skipped frames draw nothing.
            if (DebugActive && _hits != null)
            {
                _hits.Clear();
            }

            if (_updateFreq > 0f)
            {
                _updateFreq -= Time.deltaTime;

                if (_updateFreq > 0f)
                {
                    return;
                }
            }

            if (_lastFov != FovAngle || Quality != _lastQuality)
            {
                _lastQuality = Quality;
                // For example, FovAngle 90 at Normal quality counts 45 rays with a first angle of
                // -45. The loop below then casts 46 rays, 2 degrees apart, covering -45 to +45.
                _totalRays = (int)(FovAngle * _visionQuality);
                _firstFovAngle = FovAngle / 2f * -1f;
                _lastFov = FovAngle;
            }

            _curAngle = _firstFovAngle;

            bool hitted = false;
            for (int i = 0; i < _totalRays + 1; i++)
            {
                // Rays turn around the vision transform's up axis, so the fan lies in the plane of
                // its forward direction.
                _direction = Quaternion.AngleAxis(_curAngle, VisionTransform.up) * VisionTransform.forward;
                _hit = new RaycastHit();

                // A raycast stops at the first collider in ValidLayers, so a non-enemy collider
                // there blocks the view along that ray.
                if (Physics.Raycast(VisionTransform.position, _direction, out _hit, FovMaxDistance, ValidLayers))
                {
                    if (_hit.collider != null)
                    {
                        if (_hit.collider.tag == EnemyTag)
                        {
                            // The position stored by an earlier sweep becomes the "last" one before
                            // it is overwritten. Later enemy hits in this sweep only overwrite the
                            // current position, and the final hit wins.
                            if (!hitted)
                            {
                                _lastEnemyPosition = _baseAI.GetVector3Variable(TargetPosVariableId);
                            }
                            hitted = true;
                            _targetDistance = _hit.distance;
                            _baseAI.UpdateVariable(TargetPosVariableId, _hit.transform.position);
                        }
                    }
                }
                else
                {
                    // A miss is given an end point at full range so the debug lines still show the
                    // ray.
                    _hit.point = VisionTransform.position + (_direction * FovMaxDistance);
                    _hit.distance = FovMaxDistance;
                }

                _curAngle += 1f / _visionQuality;

                if (DebugActive && _hits != null)
                {
                    _hits.Add(_hit);
                }
            }

            if (!hitted)
            {
                _targetDistance = _hit.distance;
            }
            // The in-sight flag is written after each full sweep, while the target position
            // variable keeps its last value when nothing is seen.
            _baseAI.UpdateVariable(InSightVariableId, hitted);

            if (DebugActive)
            {
                _debugRays();
            }
        }

        public override void Stop()
        {
            Active = false;
        }

        public override Vector3 GetTargetPosition()
        {
            if (_baseAI == null || TargetPosVariableId < 0) { return Vector3.zero; }
            return _baseAI.GetVector3Variable(TargetPosVariableId);
        }

        public override Vector3 GetLastTargetPosition()
        {
            if (_baseAI == null || TargetPosVariableId < 0) { return Vector3.zero; }
            // This is the position that was stored before the first enemy hit of the latest sweep
            // that saw the enemy.
            return _lastEnemyPosition;
        }

        /// <summary>
        /// Debugs the rays.
        /// </summary>
        private void _debugRays()
        {
            if (_hits == null || _hits.Count < 1)
            {
                return;
            }

            // Debug.DrawLine lasts one frame by default, so rays show only in frames that swept.
            foreach (RaycastHit hit in _hits)
            {
                if (hit.distance <= FovMaxDistance)
                {
                    if (hit.collider != null && hit.collider.tag == EnemyTag)
                    {
                        if (DebugActive)
                        {
                            Debug.DrawLine(VisionTransform.position, hit.point, Color.red);
                        }
                    }
                    else
                    {
                        if (DebugActive)
                        {
                            Debug.DrawLine(VisionTransform.position, hit.point, Color.cyan);
                        }
                    }
                }
            }
        }

        #endregion DESIGNER

        public override bool IsTargetInSight()
        {
            if (_baseAI == null)
            {
                return false;
            }

            return _baseAI.GetBoolVariable(InSightVariableId);
        }

        public override float GetTargetDistance()
        {
            // This returns the distance of the ray that hit the target, or the distance of the last
            // ray in the sweep when the target was not seen.
            return _targetDistance;
        }

        private Transform _findVisionObject(string name)
        {
            // GetComponentsInChildren also returns the AI's own transform and skips inactive
            // children by default; the first name match wins.
            Transform[] cs = _baseAI.AiTransform.GetComponentsInChildren<Transform>();

            foreach (Transform c in cs)
            {
                if (c.name == name)
                {
                    return c;
                }
            }

            return null;
        }
    }
}
