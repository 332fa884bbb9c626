/*
 * Defines the asset that bundles an AI setup: its brain, sensor and movement parts, its states and
 * variables, and action lists to run on entering or leaving states. GARVALIX_SchemeStateActions
 * pairs a state number with a list of actions. Its Actions field is only created by Init, so Init
 * should be called after creating an instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using GARVALIX.Scheme.Actions;
using GARVALIX.Scheme.Conditions;
using GARVALIX.Scheme.Base.Brain;
using GARVALIX.Scheme.Base.Sensor;
using GARVALIX.Scheme.Base.Movement;
using GARVALIX.Scheme.States;
using GARVALIX.Scheme.Variable;


namespace GARVALIX.Scheme {
    [Serializable]
    [CreateAssetMenu(menuName = "GARVALIX/AI Scheme")]
    public class GARVALIX_Scheme : ScriptableObject {
        [SerializeField]
        public GARVALIX_Brain Brain;
        [SerializeField]
        public GARVALIX_Sensor Sensor;
        [SerializeField]
        public GARVALIX_Move Movement;
        [SerializeField]
        public List<GARVALIX_State> States = new List<GARVALIX_State>();
        [SerializeField]
        public List<GARVALIX_Variable> Variables = new List<GARVALIX_Variable>();
        /// <summary>
        /// Entries refer to a state through their int State field, not by holding a state object.
        /// </summary>
        [SerializeField]
        public List<GARVALIX_SchemeStateActions> OnEnter = new List<GARVALIX_SchemeStateActions>();
        [SerializeField]
        public List<GARVALIX_SchemeStateActions> OnLeave = new List<GARVALIX_SchemeStateActions>();
    }

    [Serializable]
    public class GARVALIX_SchemeStateActions : ScriptableObject {
        [SerializeField]
        public int State = 0;
        [SerializeField]
        public List<GARVALIX_Action> Actions;
        public void Init(int st) {
            this.State = st;
            this.Actions = new List<GARVALIX_Action>();
        }
    }
}
