/*
 * Runs a hunter enemy as a per-frame state machine. Sighting the target starts a chase, and
 * closing within the attack distance switches to attacking for a set delay. Losing sight starts a
 * timed search around a point ahead of the last known target position, which ends in
 * SearchFailStateId if the timer runs out. Distances, delays, the search radius and the timeout
 * are read through GetFloatVariable using the ids held in the public fields.
 */
using System;
using GARVALIX.Scheme.Base.Movement;
using UnityEngine;

namespace GARVALIX.Scheme.Base.Brain
{
	public class GARVALIX_BrainHunter : GARVALIX_Brain
	{
		public override void Init(GARVALIX _ai)
		{
			base.Init(_ai);
			// The search centre starts at the enemy's position at Init; the searching state moves
			// it later.
			this._searchAreaCenter = this._baseAI.AiTransform.position;
		}

		public override void Start()
		{
			this.Active = true;
			this._searchAreaRadius = this._baseAI.GetFloatVariable(this.SearchRadiusVariableId);
		}

		public override void Stop()
		{
			this.Active = false;
		}

		public override void Update()
		{
			if (!this.Active || this.AttackDistanceVariableId < 0)
			{
				return;
			}
			if (this.CurrentState == this.FinalStateId)
			{
				this.Stop();
				return;
			}
			if (this.CurrentState != this.ChasingStateId && this.CurrentState != this.AttackingStateId)
			{
				this.checkIfInSight();
			}
			if (this._baseAI.Sensor.GetTargetPosition() != Vector3.zero)
			{
				this._distanceFromTarget = this._baseAI.Movement.GetDistanceFromTarget();
				if (this.CurrentState == this.ChasingStateId || this.CurrentState == this.AttackingStateId)
				{
					this._baseAI.Movement.SetDestination(this._baseAI.Sensor.GetTargetPosition());
				}
			}
			// The initial state only clears timers; the sight check above is what moves the brain
			// out of it.
			if (this.CurrentState == this.InitialStateId)
			{
				this.resetTimers();
				return;
			}
			if (this.CurrentState == this.ChasingStateId)
			{
				this.resetTimers();
				if (!this._baseAI.Sensor.IsTargetInSight())
				{
					this.lostTargetGoSearch();
					return;
				}
				// A distance of exactly 0 does not count as in range. The attack timer is loaded
				// from its variable before the switch.
				if (this._distanceFromTarget > 0f && this._distanceFromTarget <= this._baseAI.GetFloatVariable(this.AttackDistanceVariableId))
				{
					this._attackTimer = this._baseAI.GetFloatVariable(this.NextAttackDelayVariableId);
					this.ChangeState(this.AttackingStateId);
					return;
				}
			}
			else if (this.CurrentState == this.AttackingStateId)
			{
				if (!this._baseAI.Sensor.IsTargetInSight())
				{
					this.lostTargetGoSearch();
					return;
				}
				if (this._attackTimer > 0f)
				{
					this._attackTimer -= Time.deltaTime;
				}
				if (this._attackTimer <= 0f)
				{
					this.ChangeState(this.ChasingStateId);
					return;
				}
			}
			else if (this.CurrentState == this.SearchingStateId)
			{
				// Whenever no path is pending, the centre becomes the last target position pushed
				// forward by the radius along the enemy's facing. Example: last position (0,0,0),
				// facing +z, radius 5 gives a centre of (0,0,5), and random destinations fall
				// within x -5..5 and z 0..10.
				this._searchAreaRadius = this._baseAI.GetFloatVariable(this.SearchRadiusVariableId);
				GARVALIX_Move.DestinationStatus destinationStatus = this._baseAI.Movement.GetDestinationStatus();
				if (destinationStatus != GARVALIX_Move.DestinationStatus.Analyzing && destinationStatus != GARVALIX_Move.DestinationStatus.InProgress)
				{
					this._searchAreaCenter = this._baseAI.Sensor.GetLastTargetPosition() + this._baseAI.AiTransform.forward * this._searchAreaRadius;
				}
				if (this._searchTimer > 0f)
				{
					this._searchTimer -= Time.deltaTime;
				}
				if (this._searchTimer <= 0f)
				{
					this.ChangeState(this.SearchFailStateId);
					return;
				}
				// A new random destination is requested only once the previous one is no longer
				// being analyzed or travelled to.
				if (destinationStatus == GARVALIX_Move.DestinationStatus.Analyzing)
				{
					return;
				}
				if (destinationStatus == GARVALIX_Move.DestinationStatus.InProgress)
				{
					return;
				}
				Vector3 destination = new Vector3(this._searchAreaCenter.x + UnityEngine.Random.Range(-this._searchAreaRadius, this._searchAreaRadius), this._searchAreaCenter.y, this._searchAreaCenter.z + UnityEngine.Random.Range(-this._searchAreaRadius, this._searchAreaRadius));
				this._baseAI.Movement.SetRandomDestination(destination);
				return;
			}
		}

		private void checkIfInSight()
		{
			if (this._baseAI.Sensor.IsTargetInSight())
			{
				this.ChangeState(this.ChasingStateId);
				this._baseAI.Movement.SetDestination(this._baseAI.Sensor.GetTargetPosition());
			}
		}

		/// <summary>
		/// Loads the search timeout before entering the searching state; resetTimers clears it
		/// while chasing.
		/// </summary>
		private void lostTargetGoSearch()
		{
			this._searchTimer = this._baseAI.GetFloatVariable(this.SearchTimeOutVariableId);
			this.ChangeState(this.SearchingStateId);
		}

		private void resetTimers()
		{
			this._searchTimer = 0f;
			this._attackTimer = 0f;
		}

		[HideInInspector]
		public int ChasingStateId;

		[HideInInspector]
		public int SearchingStateId;

		[HideInInspector]
		public int AttackingStateId;

		[HideInInspector]
		public int PatrolingStateId;

		[HideInInspector]
		public int SearchFailStateId;

		[HideInInspector]
		public int AttackDistanceVariableId;

		[HideInInspector]
		public int SearchTimeOutVariableId;

		[HideInInspector]
		public int SearchRadiusVariableId;

		[HideInInspector]
		public int NextAttackDelayVariableId;

		private float _distanceFromTarget;

		private float _searchTimer;

		private float _attackTimer;

		private float _searchAreaRadius;

		private Vector3 _searchAreaCenter = Vector3.zero;
	}
}
