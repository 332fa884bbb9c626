/*
 * Decides whether the player is visible, once an object with TargetTag has entered this AI's
 * trigger. Start finds three body transforms by name and arms the sensor after a 3 s delay. While
 * the tagged object is inside the trigger, Update runs up to three linecasts against
 * ObstacleLayers at an interval set by DetectionFrequency. Between checks it keeps the last
 * verdict while tracking the player's current and previous positions. OnTriggerEnter and
 * OnTriggerExit open and close that window.
 */
using System.Collections;

using UnityEngine;

using GARVALIX.Scheme;

#pragma warning disable 0618

namespace GARVALIX.Scheme.Base.Sensor
{
    [System.Serializable]
    public class GARVALIX_SensorPresence : GARVALIX_Sensor
    {
        [Header("Linecast Origin")]
        ///The Linecast's origin transform
        public string HeadTransformName;

        public string ChestTransformName;

        public string PelvisTransformName;

        [Header("Detection")]
        ///The tag of the object to detect
        public string TargetTag;

        public LayerMask ObstacleLayers;

        [Header("How often the detection occurs")]
        public Frequency DetectionFrequency;

        /// <summary>
        /// How often the detection occurs
        /// </summary>
        public enum Frequency
        {
            ///Fast detection
            Fast,
            ///Normal detection
            Normal,
            ///Slow detection
            Slow,
        }
        
        private float frequencyTimer;

        private Vector3 oldTargetPos;

        private Vector3 currTargetPos;

        private bool isInFieldOfView;

        private bool isTargetInSight;

        private Transform _head;

        private Transform _chest;

        private Transform _pelvis;

        [Range(0.01f, 0.1f)]
        public float DetectionFactor = 0.1f;

        public override void Start()
        {
            Active = false;
            // The first interval is the enum's integer value in whole seconds (Fast 0, Normal 1,
            // Slow 2); later intervals are scaled by DetectionFactor.
            frequencyTimer = (int)DetectionFrequency;

            Transform[] ts = _baseAI.FindChildTransforms(new string[]{ HeadTransformName, ChestTransformName, PelvisTransformName});

            // If fewer than three transforms come back, only an error is logged and the body
            // transforms stay unset.
            if (ts.Length < 3)
            {
                Debug.LogError("Could not find Transforms");
            }
            else
            {
                _head = ts[0];
                _chest = ts[1];
                _pelvis = ts[2];
            }

            _baseAI.StartCoroutine(DelayedStart());
        }

        public IEnumerator DelayedStart()
        {
            yield return new WaitForSeconds(3f);

            Active = true;
        }

        public override void Update()
        {
            if (!Active || !isInFieldOfView)
            {
                isTargetInSight = false;
                currTargetPos = Vector3.zero;
                return;
            }

            if (frequencyTimer <= 0)
            {
                bool blocked = false;

                // The target counts as seen if any pair of points is unobstructed; the chest and
                // pelvis lines are tried only when the line before was blocked.
                if (Physics.Linecast(_head.position, _baseAI.Player.PComponents.Head.position, ObstacleLayers))
                {
                    blocked = true;
                }

                if (blocked)
                {
                    blocked = Physics.Linecast(_chest.position, _baseAI.Player.PComponents.Spine.position, ObstacleLayers);
                }

                if (blocked)
                {
                    blocked = Physics.Linecast(_pelvis.position, _baseAI.Player.PComponents.Pelvis.position, ObstacleLayers);
                }
                
                if (!blocked)
                {
                    isTargetInSight = true;
                }
                else
                {
                    isTargetInSight = false;
                }
            }

            if (isTargetInSight)
            {
                // The previous position is kept only when it came from a sighting, so oldTargetPos
                // survives losing sight.
                if (currTargetPos != Vector3.zero)
                {
                    oldTargetPos = currTargetPos;
                }
                
                currTargetPos = _baseAI.Player.PComponents.PTransform.position;
            }
            else
            {
                currTargetPos = Vector3.zero;
            }

            // The interval is reset in the frame the timer is spent. Slow with factor 0.1 gives
            // 0.2 s between checks, while Fast gives 0 and so a check every frame.
            if (frequencyTimer > 0)
            {
                frequencyTimer -= Time.deltaTime;
            }
            else
            {
                frequencyTimer = (int)DetectionFrequency * DetectionFactor;
            }
        }

        public override void Stop()
        {
            Active = false;
        }

        public override void OnTriggerEnter(Collider other)
        {
            if (other.tag == TargetTag)
            {
                isInFieldOfView = true;
                // Zeroing the timer makes the next Update check sight at once.
                frequencyTimer = 0f;
            }
        }

        public override void OnTriggerExit(Collider other)
        {
            if (other.tag == TargetTag)
            {
                isInFieldOfView = false;
                // isTargetInSight is left as it is here; the next Update clears it because the
                // target has left the field of view.
                currTargetPos = Vector3.zero;
            }
        }

        public override Vector3 GetTargetPosition()
        {
            return currTargetPos;
        }

        public override bool IsTargetInSight()
        {
            return isTargetInSight;
        }

        public override float GetTargetDistance()
        {
            if (!isTargetInSight)
            {
                // A fixed 100 stands for no visible target.
                return 100f;
            }

            return Vector3.Distance(_baseAI.AiTransform.position, _baseAI.Player.PComponents.PTransform.position);
        }

        public override Vector3 GetLastTargetPosition()
        {
            return oldTargetPos;
        }
    }
}
