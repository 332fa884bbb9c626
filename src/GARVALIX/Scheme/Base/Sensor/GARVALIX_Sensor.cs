/*
 * Base for the AI's sensors: a ScriptableObject bound to its owning AI by Init, with a
 * Start/Update/Stop lifecycle and queries for the target's position, distance and visibility that
 * each sensor implements.
 */
using UnityEngine;

using GARVALIX.Scheme;
using System;

namespace GARVALIX.Scheme.Base.Sensor
{
    [Serializable]
    public abstract class GARVALIX_Sensor : ScriptableObject
    {
        public bool DebugActive;

        /// <summary>
        /// Not serialized, so it is true again after every load; the subclasses switch it off and
        /// on themselves.
        /// </summary>
        [HideInInspector]
        [NonSerialized]
        public bool Active = true;

        protected GARVALIX _baseAI;

        public virtual void Init(GARVALIX _ai)
        {
            _baseAI = _ai;
        }

        public abstract void Start();

        public abstract void Update();

        public abstract void Stop();

        public abstract Vector3 GetTargetPosition();

        public abstract Vector3 GetLastTargetPosition();

        public abstract float GetTargetDistance();

        public abstract bool IsTargetInSight();
        
        public virtual void OnTriggerEnter(Collider other)
        {
        }

        public virtual void OnTriggerStay(Collider other)
        {
        }

        public virtual void OnTriggerExit(Collider other)
        {
        }
    }
}
