// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine, not available here): there is no nav mesh, so every point is
// reachable in a straight line; each frame the agent's simulated position moves toward its destination at speed, and its
// transform follows (updatePosition) and turns toward the way it goes (updateRotation), until within stoppingDistance.
using System;

namespace UnityEngine.AI
{
	public sealed class NavMeshAgent : Behaviour
	{
		[NonSerialized]
		Vector3 m_Position;
		[NonSerialized]
		Vector3 m_Destination;
		[NonSerialized]
		bool m_HasPath;

		// Unity's default turning speed for an agent, in degrees a second.
		const float AngularSpeed = 120f;

		public float speed { get; set; } = 3.5f;

		public float stoppingDistance { get; set; }

		public bool updatePosition { get; set; } = true;

		public bool updateRotation { get; set; } = true;

		public bool autoTraverseOffMeshLink { get; set; } = true;

		// Every place is on the (absent) nav mesh while the agent is active and enabled; off it otherwise, as in Unity.
		public bool isOnNavMesh
		{
			get { return isActiveAndEnabled; }
		}

		public Vector3 destination
		{
			get { return m_HasPath ? m_Destination : m_Position; }
			set { SetDestination(value); }
		}

		// The simulated position; with updatePosition the transform is moved there too.
		public Vector3 nextPosition
		{
			get { return m_Position; }
			set
			{
				m_Position = value;
				if (updatePosition)
					transform.position = value;
			}
		}

		// The straight-line distance left; 0 without a path.
		public float remainingDistance
		{
			get
			{
				if (!Placed("GetRemainingDistance"))
					return 0f;
				return m_HasPath ? Vector3.Distance(m_Position, m_Destination) : 0f;
			}
		}

		// Toward the destination at speed, or zero once within stoppingDistance (or without a path).
		public Vector3 desiredVelocity
		{
			get
			{
				if (!m_HasPath)
					return Vector3.zero;
				Vector3 to = m_Destination - m_Position;
				return to.magnitude > stoppingDistance ? to.normalized * speed : Vector3.zero;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			if (!Placed("SetDestination"))
				return false;
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		// A straight path from the agent to target, always complete.
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			if (!Placed("CalculatePath"))
				return false;
			path.Set(new[] { m_Position, targetPosition }, NavMeshPathStatus.PathComplete);
			return true;
		}

		bool Placed(string call)
		{
			if (isActiveAndEnabled)
				return true;
			Debug.LogError("\"" + call + "\" can only be called on an active agent that has been placed on a NavMesh.");
			return false;
		}

		// Placed where its transform is when it comes alive; a disabled agent leaves the mesh and forgets its path.
		void OnEnable()
		{
			m_Position = transform.position;
		}

		void OnDisable()
		{
			m_HasPath = false;
		}

		internal override void EngineUpdate()
		{
			if (!m_HasPath)
				return;
			Vector3 to = m_Destination - m_Position;
			float distance = to.magnitude;
			if (distance <= stoppingDistance)
				return;
			float dt = Time.deltaTime;
			Vector3 way = to / distance;
			m_Position += way * Mathf.Min(speed * dt, distance - stoppingDistance);
			if (updatePosition)
				transform.position = m_Position;
			Vector3 flat = new Vector3(way.x, 0f, way.z);
			if (updateRotation && flat.sqrMagnitude > 1e-8f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), AngularSpeed * dt);
		}
	}
}
