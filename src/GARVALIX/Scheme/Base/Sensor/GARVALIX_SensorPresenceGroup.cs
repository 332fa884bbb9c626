/*
 * Checks sight like the single presence sensor, with up to three timed linecasts while a tagged
 * object is inside the trigger, but it also shares sightings with the sensors listed in Others.
 * Each Update first asks every other sensor whether it sees the target by its own checks. If one
 * does, this sensor reports the target as seen and skips its own check for that frame; otherwise
 * checkMyTarget runs the timed linecasts. GetTargetPosition likewise returns the player's live
 * position when any other sensor sees it. The results can depend on the order in which the sensors
 * update within a frame.
 */
using System.Collections;

using UnityEngine;

using GARVALIX.Scheme;

#pragma warning disable 0618

namespace GARVALIX.Scheme.Base.Sensor
{
    [System.Serializable]
    public class GARVALIX_SensorPresenceGroup : GARVALIX_Sensor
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

        /// <summary>
        /// Null entries are skipped, and the first other sensor with its own sighting decides.
        /// </summary>
        [Header("Others")]
        public GARVALIX_SensorPresenceGroup[] Others;

        private float frequencyTimer;

        private Vector3 oldTargetPos;

        private Vector3 currTargetPos;

        private bool isInFieldOfView;

        private bool isTargetInSight;

        /// <summary>
        /// Holds sight from this sensor's own linecasts only. Exposing just this keeps a relayed
        /// sighting from being passed on, so sensors that list each other stop seeing once all of
        /// them have lost the target.
        /// </summary>
        private bool isMyTargetInSight;

        private Transform _head;

        private Transform _chest;

        private Transform _pelvis;

        public bool MyTargetInsight
        {
            get { return isMyTargetInSight; }
        }

        [Range(0.01f, 0.1f)]
        public float DetectionFactor = 0.1f;

        public override void Start()
        {
            Active = false;
            // The starting interval is the enum value in whole seconds (Fast 0, Normal 1, Slow 2);
            // entering the trigger resets it to 0.
            frequencyTimer = (int)DetectionFrequency;

            Transform[] ts = _baseAI.FindChildTransforms(new string[] { HeadTransformName, ChestTransformName, PelvisTransformName });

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
            if (!Active)
            {
                isTargetInSight = false;
                isMyTargetInSight = false;
                currTargetPos = Vector3.zero;
                return;
            }

            if (Others != null && Others.Length > 0)
            {
                for (int i = 0; i < Others.Length; i++)
                {
                    if (Others[i] != null)
                    {
                        if (Others[i].MyTargetInsight)
                        {
                            // On relayed sight, the frame's own check is skipped, so the timer
                            // does not count down and both stored positions keep their values.
                            isTargetInSight = true;
                            isMyTargetInSight = false;
                            return;
                        }
                    }
                }
            }

            checkMyTarget();
        }

        private void checkMyTarget()
        {
            if (!Active || !isInFieldOfView)
            {
                isTargetInSight = false;
                isMyTargetInSight = false;
                currTargetPos = Vector3.zero;
                return;
            }

            if (frequencyTimer <= 0)
            {
                bool blocked = false;

                // The head, chest and pelvis lines are tried in turn, each only if the one before
                // was blocked; any clear line means seen.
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
                // oldTargetPos receives the previous position only when that position came from a
                // sighting.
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

            if (frequencyTimer > 0)
            {
                frequencyTimer -= Time.deltaTime;
            }
            else
            {
                // For example, Slow with DetectionFactor 0.1 checks every 0.2 s, while Fast resets
                // to 0 and checks every frame. The verdict from the last check holds in between.
                frequencyTimer = (int)DetectionFrequency * DetectionFactor;
            }

            // This is set last, so the other group sensors see only this frame's final verdict
            // from this sensor's own checks.
            isMyTargetInSight = isTargetInSight;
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
                frequencyTimer = 0f;
            }
        }

        public override void OnTriggerExit(Collider other)
        {
            if (other.tag == TargetTag)
            {
                isInFieldOfView = false;
                // Unlike the single presence sensor, sight is also cleared at once here.
                isTargetInSight = false;
                currTargetPos = Vector3.zero;
            }
        }

        public override Vector3 GetTargetPosition()
        {
            if (Others != null && Others.Length > 0)
            {
                for (int i = 0; i < Others.Length; i++)
                {
                    if (Others[i] != null)
                    {
                        if (Others[i].MyTargetInsight)
                        {
                            // This getter also sets isTargetInSight, so calling it changes what
                            // IsTargetInSight and GetTargetDistance report.
                            isTargetInSight = true;
                            return _baseAI.Player.PComponents.PTransform.position;
                        }
                    }
                }
            }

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
