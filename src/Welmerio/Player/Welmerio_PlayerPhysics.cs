/*
 * Turns the stored movement input into animator parameters, turning, ground detection and gravity
 * for the shared player. SetInput stores the axes, and Do converts them: in normal mode the
 * camera-relative move becomes turn and forward amounts, with the turn itself applied in
 * LateUpdate, while with the flashlight out the raw axes go straight to the animator. Update
 * records whether the transform moved and checks the ground, and FixedUpdate checks the ground
 * again before adding gravity and setting drag.
 */
using UnityEngine;

using Welmerio.System;

namespace Welmerio.Player
{
	public class Welmerio_PlayerPhysics : MonoBehaviour 
	{
		[HideInInspector]public Welmerio_PlayerControl Player;

		[Header("Do not choose Ignore Raycast/Enemy or Player")]
		public LayerMask WalkableLayer;

		/// <summary>
		/// Last input from SetInput, halved on stairs; exposed through CurrentVerticalSpeed and
		/// CurrentHorizontalSpeed and also used when choosing drag.
		/// </summary>
		private float currentVerticalInput = 0;
		private float currentHorizontalInput = 0;

		[Range(0.01f, 2f)] public float SpeedSmoothing = 0.09f;
		public float GravityForce = 10f;
		public float StepHeight = 2;

		/// <summary>
		/// Normal of the surface under the player, or world up when the ground ray misses;
		/// MoveNormal projects the move onto it.
		/// </summary>
		Vector3 m_GroundNormal;
		Vector3 m_CamForward;
		Vector3 m_Move;

		bool m_IsGrounded;

		const float k_Half = 0.5f;
		float m_TurnAmount;
		float m_StairsDir;
		float m_ForwardAmount;
		/// <summary>
		/// Set by MoveNormal and cleared in flashlight mode, so the LateUpdate turn happens only
		/// for normal movement.
		/// </summary>
		bool m_turnLate;

		[SerializeField] public float m_MovingTurnSpeed = 260;
		[SerializeField] public float m_StationaryTurnSpeed = 150;

		[Range(1f, 4f)] [SerializeField] public float m_GravityMultiplier = 2f;
		[SerializeField] public float m_MoveSpeedMultiplier = 1f;
		[SerializeField] public float m_AnimSpeedMultiplier = 1f;
        [SerializeField] public float m_GroundCheckDistance = 0.1f;

		/// <summary>
		/// Pose from the previous Update, compared exactly each frame to set IsChangingPosition.
		/// </summary>
		Vector3 lastPos = Vector3.zero;
		Quaternion lastRot = Quaternion.identity;

		public float CurrentVerticalSpeed
		{
			get { return  currentVerticalInput; }
		}

		public float CurrentHorizontalSpeed
		{
			get { return  currentHorizontalInput; }
		}

		public Vector3 GroundNormal
		{
			get { return m_GroundNormal; }
		}

		void Start()
		{
			if (Welmerio_PlayerControl.Instance != null)
			{
				this.Player = Welmerio_PlayerControl.Instance;
			}
		}

		void Update()
		{
			if (lastPos != this.Player.PComponents.PTransform.position ||
			    lastRot != this.Player.PComponents.PTransform.rotation)
			{
				lastPos = this.Player.PComponents.PTransform.position;
				lastRot = this.Player.PComponents.PTransform.rotation;
				this.Player.PStates.IsChangingPosition = true;
			}
			else
			{
				this.Player.PStates.IsChangingPosition = false;
			}

			if (!this.Player.PStates.IsDead &&
			    !this.Player.PStates.IsDying)
			{
				checkGroundStatus();
			}
		}

		void LateUpdate()
		{
			if (!this.Player.PStates.IsDead &&
			    this.Player.CanControl &&
			    !this.Player.PStates.IsSitted)
			{
				if (m_turnLate)
				{
					applyExtraRotation();
				}
			}

			// With control removed, Forward and Direction go to zero: instantly outside play, and
			// damped over 0.1 s during play so the character eases to a stop.
			if (!this.Player.CanControl)
			{
				if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
				{
					this.Player.PComponents.Animator.SetFloat("Forward", 0.0f);
					this.Player.PComponents.Animator.SetFloat("Direction", 0.0f);
				}
				else
				{
					this.Player.PComponents.Animator.SetFloat("Forward", 0.0f, 0.1f, Time.deltaTime);
					this.Player.PComponents.Animator.SetFloat("Direction", 0.0f, 0.1f, Time.deltaTime);
				}
			}
		}

		void FixedUpdate()
		{
			// Checking the ground here means applyGravity reads a grounded flag from this same
			// physics step.
			checkGroundStatus();
			applyGravity();
		}

		/// <summary>
		/// Stairs halve both axes, so a full forward input of 1.0 becomes 0.5; the null check lets
		/// this run before Start has assigned Player.
		/// </summary>
		public void SetInput(float ver, float hor)
		{
			currentHorizontalInput = hor;
			currentVerticalInput = ver;

			if (this.Player != null && this.Player.PStates.IsInStairs)
			{
				currentHorizontalInput *= 0.5f;
				currentVerticalInput *= 0.5f;
			}
		}

		public void Do()
		{
			if (this.Player == null || this.Player.PComponents.Camera == null || this.enabled == false)
			{
				return;
			}

			if (this.Player.CanControl)
			{
				if (currentVerticalInput != 0 || currentHorizontalInput != 0)
				{
					this.Player.PStates.IsMoving = true;
				}
				else
				{
					this.Player.PStates.IsMoving = false;
				}

				if (!this.Player.PStates.IsUsingFlashLight)
				{
					// Zeroing Y and renormalising keeps forward input at full strength whatever
					// the camera pitch; a camera looking 45 degrees down still yields a unit
					// forward vector.
					m_CamForward = Vector3.Scale(this.Player.PComponents.Camera.TCamera.forward, new Vector3(1, 0, 1)).normalized;
					m_Move = currentVerticalInput * m_CamForward + currentHorizontalInput * this.Player.PComponents.Camera.TCamera.right;
					MoveNormal(m_Move);
				}
				else
				{
					// With the flashlight out the axes map directly, vertical to forward amount
					// and horizontal to turn amount, and no extra rotation runs.
					m_turnLate = false;
					m_ForwardAmount = currentVerticalInput;
					m_TurnAmount = currentHorizontalInput;
					updateAimAnimator();
				}
			}
			else
			{
				this.Player.PStates.IsMoving = false;
			}
		}

		/// <summary>
		/// Clamps the move to unit length, converts it to the player's local frame and flattens it
		/// onto the ground normal. The turn amount is the angle to the move direction in radians; a
		/// move straight to the character's right gives atan2(1, 0), about 1.57. The forward amount
		/// is the local forward component.
		/// </summary>
		public void MoveNormal(Vector3 move)
		{
			if (move.magnitude > 1f) move.Normalize();
			move = this.Player.PComponents.PTransform.InverseTransformDirection(move);
			move = Vector3.ProjectOnPlane(move, m_GroundNormal);
			m_TurnAmount = Mathf.Atan2(move.x, move.z);
			m_ForwardAmount = move.z;
			m_turnLate = true;

			normalMoveVector(move);
		}

		void applyExtraRotation()
		{
			if (m_TurnAmount == 0)
			{
				return;
			}

			// Mathf.Lerp clamps the forward amount to 0..1 before blending; with the defaults,
			// forward 0.5 gives 205 degrees per second, scaled by the turn amount.
			float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
			this.Player.PComponents.PTransform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
		}

		void checkGroundStatus()
		{
			// The ray length is m_GroundCheckDistance and only WalkableLayer is hit; on a miss the
			// normal resets to up, so the projection in MoveNormal then only removes the vertical
			// part of the move.
			RaycastHit hitInfo;

			// 0.06f is a small offset to start the ray from inside the character
			// it is also good to note that the transform position in the sample assets is at the base of the character
			if (Physics.Raycast(this.Player.PComponents.PTransform.position + (Vector3.up * 0.06f),
			                     Vector3.down, out hitInfo, m_GroundCheckDistance, WalkableLayer))
			{
				m_GroundNormal = hitInfo.normal;
				m_IsGrounded = true;
			}
			else
			{
				m_IsGrounded = false;
				m_GroundNormal = Vector3.up;
			}

			this.Player.PStates.IsGrounded = m_IsGrounded;
		}

		void normalMoveVector(Vector3 move)
		{
			// update the animator parameters
			if (!this.Player.PStates.IsRunning || this.Player.PStates.IsInStairs)
			{
				// When not running, or on stairs, forward is capped at 0.5; updateAimAnimator then
				// applies its own cap as well.
				if (m_ForwardAmount > 0.5f)
				{
					m_ForwardAmount = 0.5f;
				}
			}

			updateAimAnimator();

			// the anim speed multiplier allows the overall speed of walking/running to be tweaked in the inspector,
			// which affects the movement speed because of the root motion.
			if (m_IsGrounded && move.magnitude > 0)
			{
				this.Player.PComponents.Animator.speed = m_AnimSpeedMultiplier;
			}
			else
			{
				this.Player.PComponents.Animator.speed = 1;
			}
		}

		void updateAimAnimator()
		{
			// The two house scenes disable running and enable jogging; every other scene sets only
			// CanRun and leaves CanJog as it was.
			if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.D_House ||
			    Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.D_House_Xmas)
			{
				this.Player.PStates.CanRun = false;
				this.Player.PStates.CanJog = true;
			}
			else
			{
				this.Player.PStates.CanRun = true;
			}

			if (this.Player.PStates.IsMoving)
			{
				// While moving, forward is capped at 1 when running with forward above 0.1, and at
				// 0.5 otherwise.
				if (this.Player.PStates.IsRunning &&
				    m_ForwardAmount > 0.1f)
				{
					if (m_ForwardAmount > 1f)
					{
						m_ForwardAmount = 1.0f;
					}
				}
				else
				{
					if (m_ForwardAmount > 0.5f)
					{
						m_ForwardAmount = 0.5f;
					}
				}
			}

			if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
			{
				this.Player.PComponents.Animator.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);
			}
			else
			{
				this.Player.PComponents.Animator.SetFloat("Forward", 0.0f);
			}

			// Direction is damped over 0.25 s with the flashlight and 0.40 s without, so aiming
			// turns respond faster.
			if (this.Player.PStates.IsUsingFlashLight)
			{
				this.Player.PComponents.Animator.SetFloat("Direction", m_TurnAmount, 0.25f, Time.deltaTime);
			}
			else
			{
				this.Player.PComponents.Animator.SetFloat("Direction", m_TurnAmount, 0.40f, Time.deltaTime);
			}
		}

		static readonly Vector3 vtGvForce = new Vector3(0, -1, 0);

		void applyGravity()
		{
			if (!this.Player.PStates.IsDead)
			{
				// GravityForce is set to 45 on each call before use, so 45 is the acceleration
				// that applies; it is added only while airborne or running.
				GravityForce = 45;
				if (!this.Player.PStates.IsGrounded || this.Player.PStates.IsRunning)
				{
					this.Player.PComponents.RigidBody.AddForce(vtGvForce * GravityForce, ForceMode.Acceleration);
				}

				if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
				{
					// During play, drag 80 holds the body still when there is no input, movement
					// or damage, and drag 0 lets it move freely otherwise.
					if (this.Player.PStates.IsRecivingDamage ||
				        m_ForwardAmount > 0.0f ||
				        m_TurnAmount > 0.0f ||
				        currentVerticalInput != 0 ||
				        currentHorizontalInput != 0)
					{
							this.Player.PComponents.RigidBody.drag = 0;
					}
					else
					{
						this.Player.PComponents.RigidBody.drag = 80;
					}
				}
				else
				{
					// Outside play any drag is released to zero.
					if (this.Player.PComponents.RigidBody.drag > 0)
					{
						this.Player.PComponents.RigidBody.drag = 0;
					}
				}
			}
		}
	}
}
