/*
 * A named state that records whether it is active and runs optional callbacks when it is entered
 * or left. EnterState and LeaveState set Active before invoking the callback, so the callback
 * already sees the new value.
 */
using System;
using UnityEngine;

namespace GARVALIX.Scheme.States {
    [Serializable]
    public class GARVALIX_State {
		public delegate void EnterActionsDelegate();
		public delegate void LeaveActionsDelegate();

		[SerializeField]
        public string Name = string.Empty;
        public bool Active;
        public EnterActionsDelegate OnEnterActions;
        public LeaveActionsDelegate OnLeaveActions;

        public GARVALIX_State(string name = "") {
            this.Name = name;
        }
        public void EnterState() {
            Active = true;
            if (OnEnterActions != null) {
                OnEnterActions();
            }
        }
        public void LeaveState() {
            Active = false;
            if (OnLeaveActions != null) {
                OnLeaveActions();
            }
        }
    }
}
