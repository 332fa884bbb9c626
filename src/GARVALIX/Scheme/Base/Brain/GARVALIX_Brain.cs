/*
 * Base ScriptableObject for an AI's state machine: subclasses implement Start, Update and Stop,
 * and may override the empty hooks for death, damage, animator and trigger events. Init binds the
 * owning GARVALIX and enters InitialStateId through ChangeState. ChangeState leaves and enters
 * entries of the AI's States list by index, then calls onStateChanged. The protected helpers step
 * a float toward a bound on each call and test whether a target lies ahead of the AI.
 */
using System;
using Welmerio.Common;
using UnityEngine;

namespace GARVALIX.Scheme.Base.Brain
{
	[Serializable]
	public abstract class GARVALIX_Brain : ScriptableObject
	{
		[StateAttribute(StateAttribute.StateColor.Green, "Initial State")]
		[SerializeField]
		[HideInInspector]
		public int InitialStateId;
		[StateAttribute(StateAttribute.StateColor.Red, "Final State")]
		[SerializeField]
		[HideInInspector]
		public int FinalStateId;

		protected GARVALIX _baseAI;

		[NonSerialized] [HideInInspector]
		public bool Active = true;
		
		[HideInInspector]
		public int CurrentState = -1;
		protected int _lastState = -1;

		public abstract void Start();
		public abstract void Update();
		public abstract void Stop();

		public virtual void Init(GARVALIX _ai)
		{
			this._baseAI = _ai;

			this.Active = true;
			// Resetting to -1 before ChangeState means no LeaveState runs on a state left over
			// from an earlier run.
			this.CurrentState = -1;
			
			this.ChangeState(InitialStateId);
		}

		/// <summary>
		/// Leaves the current state, then enters the state id; _lastState keeps the state left.
		/// </summary>
		public void ChangeState(int id)
		{
			// -1 means no state, so ids below 0 are never looked up in States, and ChangeState(-1)
			// only leaves the current state.
			if (this.CurrentState > -1)
			{
				_baseAI.States[this.CurrentState].LeaveState();
			}
			
			this._lastState = this.CurrentState;
			this.CurrentState = id;

			if (this.CurrentState > -1)
			{
				_baseAI.States[this.CurrentState].EnterState();
			}
			
			onStateChanged(this._lastState, this.CurrentState);
		}

		public virtual void OnEnableGO()
		{
			
		}

		public virtual void Die()
		{
			
		}
		
		public virtual void StopVoiceOver()
		{
			
		}
		
		public virtual void ReceiveDamage(Welmerio_Damage damageObj)
		{
			
		}

		public virtual void OnAnimatorIK(int layer)
		{
			
		}

		public virtual void OnAnimatorEventReceived(string eventId)
		{
			
		}

		public virtual void OnTriggerEnter(Collider other)
		{
			
		}

		protected virtual void onStateChanged(int oldState, int newState)
		{
			
		}
		
		protected float calculateWeight(float current, bool sum, float speed = 1.1f)
		{
			if (sum)
			{
				// Steps up by deltaTime * speed per call and can pass 1 by one step, which is
				// clamped on the next call: 0.95 with deltaTime 0.1 becomes 1.06, then 1.
				if (current < 1)
				{
					current += Time.deltaTime * speed;
				}
				else if (current > 1)
				{
					current = 1;
				}
			}
			else
			{
				if (current > 0)
				{
					current -= Time.deltaTime * speed;
				}
				else if (current < 0)
				{
					current = 0;
				}
			}

			return current;
		}

		protected float calculateValue(float current, float final, bool sum, float speed = 1.1f)
		{
			if (sum)
			{
				// Same stepping as calculateWeight, but toward final instead of 1 or 0, and the
				// overshoot is likewise clamped one call later.
				if (current < final)
				{
					current += Time.deltaTime * speed;
				}
				else if (current > final)
				{
					current = final;
				}
			}
			else
			{
				if (current > final)
				{
					current -= Time.deltaTime * speed;
				}
				else if (current < final)
				{
					current = final;
				}
			}

			return current;
		}
		
		protected bool isFacingTarget(Transform target)
		{
			Vector3 vectorBetweenTargetAndAI = target.position - this._baseAI.AiTransform.position;
			float angle = Vector3.Angle(vectorBetweenTargetAndAI, this._baseAI.AiTransform.forward);
			
			// Vector3.Angle returns 0 to 180 degrees, so an angle under 90 means the target lies
			// in the half-space in front of the AI.
			if (angle < 90.0f)
			{
				return true;
			}
			
			return false;
		}
	}
}
