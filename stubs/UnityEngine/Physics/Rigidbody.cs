// Stand-in for UnityEngine.Rigidbody and its enums (Unity engine, not available here): a body integrated plainly each fixed
// step (gravity, forces, drag, frozen axes), whose collider's box stops against the non-trigger colliders it moves into.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	public class Rigidbody : Component
	{
		// Unity's defaults: a body at rest for this long with less kinetic energy per unit mass than the threshold sleeps.
		const float SleepThreshold = 0.005f;
		const float TimeToSleep = 0.4f;
		// Unity's default contact offset: the sweep starts this far back, so a body resting on a surface still meets it.
		const float ContactOffset = 0.01f;

		static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();

		[NonSerialized]
		Vector3 m_Velocity;
		[NonSerialized]
		Vector3 m_Acceleration;
		[NonSerialized]
		Vector3 m_VelocityChange;
		[NonSerialized]
		bool m_Pushed = true;
		[NonSerialized]
		float m_StillTime;

		public Rigidbody()
		{
			s_Bodies.Add(this);
		}

		static Rigidbody()
		{
			StandIn.Resetting += () => s_Bodies.RemoveAll(b => b.m_Destroyed);
		}

		public float mass { get; set; } = 1f;

		public float drag { get; set; }

		public bool useGravity { get; set; } = true;

		public bool isKinematic { get; set; }

		public RigidbodyConstraints constraints { get; set; }

		public RigidbodyInterpolation interpolation { get; set; }

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set
			{
				m_Velocity = value;
				if (value != Vector3.zero)
					WakeUp();
			}
		}

		// The body's position is its transform's (the stand-in keeps no separate physics pose).
		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		// Applied at the next physics step, as Unity does; a kinematic body ignores forces.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
				case ForceMode.Force:
					m_Acceleration += force / mass;
					break;
				case ForceMode.Acceleration:
					m_Acceleration += force;
					break;
				case ForceMode.Impulse:
					m_VelocityChange += force / mass;
					break;
				case ForceMode.VelocityChange:
					m_VelocityChange += force;
					break;
			}
			WakeUp();
		}

		public bool IsSleeping()
		{
			return !m_Pushed && m_StillTime >= TimeToSleep;
		}

		public void WakeUp()
		{
			m_Pushed = true;
			m_StillTime = 0f;
		}

		// One physics step for every live body in an active object.
		internal static void StepAll(float dt)
		{
			s_Bodies.RemoveAll(b => b.m_Destroyed);
			foreach (Rigidbody body in s_Bodies.ToArray())
			{
				if (!body.m_Destroyed && !body.gameObject.m_Asset && body.gameObject.activeInHierarchy)
					body.Step(dt);
			}
		}

		// Velocity gains gravity and the forces added since the last step, is damped by drag and loses its frozen axes;
		// the position then moves by it.
		void Step(float dt)
		{
			bool pushed = m_Pushed;
			m_Pushed = false;
			if (isKinematic)
			{
				m_Acceleration = m_VelocityChange = Vector3.zero;
				m_StillTime += dt;
				return;
			}
			Vector3 acceleration = m_Acceleration + (useGravity ? Physics.gravity : Vector3.zero);
			m_Velocity += acceleration * dt + m_VelocityChange;
			m_Acceleration = m_VelocityChange = Vector3.zero;
			m_Velocity *= 1f / (1f + drag * dt);
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
				m_Velocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
				m_Velocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
				m_Velocity.z = 0f;
			if (m_Velocity != Vector3.zero)
				Move(m_Velocity * dt);
			bool still = 0.5f * m_Velocity.sqrMagnitude < SleepThreshold && !pushed;
			m_StillTime = still ? m_StillTime + dt : 0f;
			if (m_StillTime >= TimeToSleep)
				m_Velocity = Vector3.zero;
		}

		// The body's own non-trigger collider, swept as its box, stops at the first non-trigger collider in the way: the
		// velocity into that face is removed and the rest of the move slides along it (at most once an axis).
		void Move(Vector3 move)
		{
			Collider own = GetComponent<Collider>();
			for (int axis = 0; axis < 3 && move != Vector3.zero; axis++)
			{
				RaycastHit hit;
				Vector3 direction = move.normalized;
				if (own == null || !own.enabled || own.isTrigger || !Physics.Cast(own.bounds.center - direction * ContactOffset, move, own.bounds.extents, move.magnitude + ContactOffset, ~0, true, out hit))
				{
					transform.position += move;
					return;
				}
				float travel = Mathf.Max(0f, hit.distance - ContactOffset);
				transform.position += direction * travel;
				move -= direction * travel;
				move -= hit.normal * Vector3.Dot(move, hit.normal);
				m_Velocity -= hit.normal * Vector3.Dot(m_Velocity, hit.normal);
			}
		}
	}
}
