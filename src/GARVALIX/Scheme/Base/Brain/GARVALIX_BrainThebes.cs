/*
 * Drives a boss enemy for a GARVALIX agent through scream, chase, attack, injury and death, using
 * its animator, full-body IK, rigidbody and sound events. Update runs every frame while Active: it
 * steers toward the player, lets the chasing step pick an attack and switch to attacking when in
 * range, and lets the attacking step fire the animation and return to chasing once its cooldown
 * ends. Animator events then arm the hand triggers, which call back into the arm-hit methods, or
 * apply leap area damage. ReceiveDamage lowers the health variable; at or below halfHp it allows a
 * second scream, a third attack choice and shorter cooldowns, and at zero it kills the boss. Init
 * must run before Start, because Start uses the arm triggers that Init finds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARVALIX.Scheme.Base.Brain
{
    public class GARVALIX_BrainThebes : GARVALIX_Brain
	{
        /// <summary>
        /// One configurable attack. Its index selects the behaviour in the Attack animator event: 0
        /// arms the right hand, 1 arms the left hand, and any other index is the leap with area
        /// damage.
        /// </summary>
        [System.Serializable]
        public struct ThebesAttacks
        {
            /// <summary>
            /// Distance within which chasing commits to this attack; entry 0's radius is also used
            /// to swap in the close attack.
            /// </summary>
            public float Radius;
            /// <summary>
            /// Arm hits deal twice this value, and the leap scales twice this value by distance.
            /// </summary>
            public float Damage;
            public int Animation;
            /// <summary>
            /// Seconds spent in the attacking state; cut to 60% at or below halfHp.
            /// </summary>
            public float CoolDown;
        }

		[Header("Scream")]
		public float ScreamDistance = 15.0f;
		[Header("Attack State")]
		public ThebesAttacks[] Attacks;

		[HideInInspector, StateAttribute(StateAttribute.StateColor.White, "Idle State")]
		public int PatrollingStateId;
		[HideInInspector, StateAttribute(StateAttribute.StateColor.White, "Chasing State")]
		public int ChasingStateId;
		[HideInInspector, StateAttribute(StateAttribute.StateColor.White, "Attacking State")]
		public int AttackingStateId;
		[HideInInspector, VariableAttribute(global::GARVALIX.Scheme.Variable.GARVALIX_VarType.Of.Float, "AI Health")]
		public int HealthVariable = -1;
		[HideInInspector]
		public GARVALIX_TBArmTrigger LeftArm;
		[HideInInspector]
		public GARVALIX_TBArmTrigger RightArm;

		[Header("Reward")]
		public GameObject Reward_UI3D;
		public Welmerio.Interaction.Welmerio_Object.Id Reward_ID;

		/// <summary>
		/// Renderers collected in DelayedStart and faded by Dissolve, which sets this to null
		/// afterwards.
		/// </summary>
		Renderer[] dissolver;
		RootMotion.FinalIK.FullBodyBipedIK fullbody;
		RootMotion.FinalIK.GrounderFBBIK grounder;
		/// <summary>
		/// Yield instructions are cached here so each yield reuses the same object.
		/// </summary>
		WaitForSeconds waitStart = new WaitForSeconds(0.5f);
		WaitForEndOfFrame wframe = new WaitForEndOfFrame();
		WaitForSeconds fives = new WaitForSeconds(5.0f);
		/// <summary>
		/// Path distance to the player, refreshed only while chasing, so the attacking step sees
		/// the value from the last chase frame. It may be infinity, which the chase and scream
		/// steps skip.
		/// </summary>
		float _moveDistanceFromTarget;
		int _selectedAttack;
		/// <summary>
		/// Tag hashes compared with the layer-0 animator state tag in canPerformAction and
		/// ReceiveDamage.
		/// </summary>
		static int damageHashTag = Animator.StringToHash("Damage");
		static int screamHashTag = Animator.StringToHash("Scream");
		static int attackHashTag = Animator.StringToHash("Attack");
		static int deathHashTag = Animator.StringToHash("Death");
		float halfHp = 150.0f;
		/// <summary>
		/// Set by a scream and cleared by damage at or below halfHp; screamCount caps the total at
		/// two screams.
		/// </summary>
		bool _screamed;
		float _attackTimer;
		/// <summary>
		/// attacked limits each stay in the attacking state to one attack; attackSelected keeps the
		/// chase step's random pick until that attack fires.
		/// </summary>
		bool attacked;
		bool attackSelected;
		int screamCount;

		/// <summary>
		/// Pairs the two hand triggers by name whichever order the search returns them in, and
		/// registers this brain on both.
		/// </summary>
		public override void Init(GARVALIX _ai)
		{
			base.Init(_ai);
			fullbody = _baseAI.AIGameObject.GetComponent<RootMotion.FinalIK.FullBodyBipedIK>();
			grounder = _baseAI.AIGameObject.GetComponent<RootMotion.FinalIK.GrounderFBBIK>();

			Transform[] tr = _baseAI.FindChildTransforms(new string[] { "LeftArmHit", "RightArmHit" });
			if (tr != null && tr.Length > 1)
			{
				if (tr[0].name == "LeftArmHit")
				{
					LeftArm = tr[0].gameObject.GetComponent<GARVALIX_TBArmTrigger>();
					RightArm = tr[1].gameObject.GetComponent<GARVALIX_TBArmTrigger>();
				}
				if (tr[1].name == "LeftArmHit")
				{
					LeftArm = tr[1].gameObject.GetComponent<GARVALIX_TBArmTrigger>();
					RightArm = tr[0].gameObject.GetComponent<GARVALIX_TBArmTrigger>();
				}
				RightArm.Brain = this;
				LeftArm.Brain = this;
			}
		}

		/// <summary>
		/// Active stays false until DelayedStart finishes half a second later; both hand triggers
		/// start disarmed.
		/// </summary>
		public override void Start()
		{
			Active = false;
			_attackTimer = 0.0f;
			_baseAI.StartCoroutine(DelayedStart());
			RightArm.ActivateHit(false);
			LeftArm.ActivateHit(false);
		}

		/// <summary>
		/// Hides the AI object after collecting its renderers. If the profile already records the
		/// boss as defeated, the whole AI is destroyed; otherwise its sound bank is loaded.
		/// </summary>
		public IEnumerator DelayedStart()
		{
			yield return waitStart;
			dissolver = _baseAI.FindChildRenderer();
			Active = true;
			_baseAI.AIGameObject.SetActive(false);
			if (Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.ThebesDefeated)
				Object.Destroy(_baseAI.gameObject);
			else
				Welmerio.System.Welmerio_WiseBankLoader.Instance.Load(Welmerio.System.Welmerio_WiseBankLoader.Banks.npc_thebes);
		}

        public override void OnEnableGO()
        {
            // The idle sound plays only after DelayedStart has set Active.
            if (Active)
                AkSoundEngine.PostEvent("play_sx_npc_enemy_king_idle", _baseAI.AIGameObject);
        }
        public override void Stop()
		{
			Active = false;
		}

		/// <summary>
		/// The order matters: the final-state check stops everything before steering, then the
		/// state step runs, and scream and injury are checked last.
		/// </summary>
		public override void Update()
		{
			if (!Active)
				return;

			if (_baseAI.Player.PStates.IsDead)
				return;

			if (CurrentState == FinalStateId)
			{
				// Stop clears Active, so later frames return at the first check.
				if (Active)
					Stop();
				fullbody.solver.leftHandEffector.rotationWeight = 0.0f;
				fullbody.solver.leftHandEffector.positionWeight = 0.0f;
				return;
			}

			_baseAI.Movement.SetDestination(Welmerio.Player.Welmerio_PlayerControl.Instance.PComponents.PTransform.position);
			if (CurrentState == ChasingStateId)
				_moveDistanceFromTarget = _baseAI.Movement.GetDistanceFromTarget();

			if (CurrentState == ChasingStateId)
				chasingState();
			else if (CurrentState == AttackingStateId)
				attackingState();

			scream();

			injured();
		}

		/// <summary>
		/// At or below 60 health, sets Injured once with its sound. While the animator is free and
		/// not in transition, it blends the left-hand IK weights up by deltaTime; otherwise it
		/// snaps them to zero.
		/// </summary>
		void injured()
		{
			var hp = _baseAI.GetFloatVariable(HealthVariable);
			if (hp <= 60.0f)
			{
				if (!_baseAI.AIAnimator.GetBool("Injured"))
				{
					_baseAI.AIAnimator.SetBool("Injured", true);
					AkSoundEngine.PostEvent("play_sx_npc_enemy_king_hurting", _baseAI.AIGameObject);
				}
				if (canPerformAction() && !_baseAI.AIAnimator.IsInTransition(0))
				{
					// The weights rise about 1 per second and are clamped to 1, so at 60 fps each
					// frame adds about 0.017.
					if (fullbody.solver.leftHandEffector.rotationWeight < 1.0f)
						fullbody.solver.leftHandEffector.rotationWeight += Time.deltaTime;
					if (fullbody.solver.leftHandEffector.positionWeight < 1.0f)
						fullbody.solver.leftHandEffector.positionWeight += Time.deltaTime;
					if (fullbody.solver.leftHandEffector.rotationWeight > 1.0f)
						fullbody.solver.leftHandEffector.rotationWeight = 1.0f;
					if (fullbody.solver.leftHandEffector.positionWeight > 1.0f)
						fullbody.solver.leftHandEffector.positionWeight = 1.0f;
				}
				else
				{
					fullbody.solver.leftHandEffector.rotationWeight = 0.0f;
					fullbody.solver.leftHandEffector.positionWeight = 0.0f;
				}
			}
		}

		/// <summary>
		/// Roars at most twice: the first time when the player comes within ScreamDistance, and
		/// again after damage at or below halfHp clears _screamed; then screamCount reaches 2 and
		/// blocks further roars.
		/// </summary>
		void scream()
		{
			if (_screamed || screamCount > 1)
				return;

			if (float.IsInfinity(_moveDistanceFromTarget))
				return;

			var hp = _baseAI.GetFloatVariable(HealthVariable);
			// At or below halfHp the roar waits until no Damage, Scream, Attack or Death animation
			// is playing.
			if (hp <= halfHp && !canPerformAction())
				return;

			// A distance of zero is excluded along with anything beyond ScreamDistance.
			if (_moveDistanceFromTarget > 0.0f && _moveDistanceFromTarget <= ScreamDistance)
			{
				screamCount++;
				_screamed = true;
				_baseAI.AIAnimator.SetTrigger("Scream");
				AkSoundEngine.PostEvent("play_sx_npc_enemy_king_roar", _baseAI.AIGameObject);
				Welmerio.Player.Welmerio_PlayerControl.Instance.PActions.TB_ScreamReact();
			}
		}

		/// <summary>
		/// Starts the selected attack on the first frame, then counts down its cooldown and returns
		/// to chasing with full speed restored.
		/// </summary>
		void attackingState()
		{
			if (_attackTimer <= 0.0f && !attacked)
			{
				// A ranged choice is swapped for attack 0 when the player is already inside attack
				// 0's radius.
				if (_selectedAttack > 0 && _moveDistanceFromTarget <= Attacks[0].Radius)
					_selectedAttack = 0;

				attacked = true;
				attackSelected = false;
				RightArm.ActivateHit(false);
				LeftArm.ActivateHit(false);
				_baseAI.AIAnimator.SetInteger("AttackId", Attacks[_selectedAttack].Animation);
				_baseAI.AIAnimator.SetTrigger("Attack");
				var hp = _baseAI.GetFloatVariable(HealthVariable);
				// Example: CoolDown 2 at 150 health or less gives 1.2 seconds.
				if (hp <= halfHp)
					_attackTimer = Attacks[_selectedAttack].CoolDown * 0.6f;
				else
					_attackTimer = Attacks[_selectedAttack].CoolDown;
				_baseAI.Movement.SlowDownMovement();

				if (_selectedAttack == 1)
				{
					AkSoundEngine.PostEvent("play_sx_npc_enemy_king_charge_yell", _baseAI.AIGameObject);
					AkSoundEngine.PostEvent("play_sx_npc_enemy_king_attack_bash", _baseAI.AIGameObject);
				}
				if (_selectedAttack == 2)
				{
					AkSoundEngine.PostEvent("play_sx_npc_enemy_king_attack_leap", _baseAI.AIGameObject);
				}
			}

			// The countdown starts in the same frame the attack is triggered.
			if (_attackTimer > 0.0f)
				_attackTimer -= Time.deltaTime;

			if (_attackTimer <= 0.0f)
			{
				_attackTimer = 0.0f;
				attacked = false;
				_baseAI.Movement.FullSpeedMovement();
				ChangeState(ChasingStateId);
			}
		}

		/// <summary>
		/// Does nothing until the first scream has happened and while the animator is in a
		/// transition or the distance is infinite.
		/// </summary>
		void chasingState()
		{
			if (!_screamed && screamCount < 1)
				return;

			if (_baseAI.AIAnimator.IsInTransition(0))
				return;

			if (float.IsInfinity(_moveDistanceFromTarget))
				return;

			_attackTimer = 0.0f;

			if (!attackSelected)
			{
				attackSelected = true;
				var hp = _baseAI.GetFloatVariable(HealthVariable);
				// Random.Range with ints excludes the maximum, so with three attacks it picks 0 or
				// 1 above halfHp and 0 to 2 at or below it.
				if (hp <= halfHp)
					_selectedAttack = Random.Range(0, Attacks.Length);
				else
					_selectedAttack = Random.Range(0, Attacks.Length - 1);
			}
			// Commits only when the player is in range, the animator is free and the boss is
			// facing the player.
			if (_moveDistanceFromTarget > 0.0f && _moveDistanceFromTarget <= Attacks[_selectedAttack].Radius && canPerformAction())
			{
				if (!isFacingTarget(Welmerio.Player.Welmerio_PlayerControl.Instance.PComponents.PTransform))
					return;

				// The attack starts only during Playing or PauseMenu; in any other game state the
				// boss stays in chasing.
				if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState == Welmerio.System.Welmerio_SystemStates.GameState.Playing ||
					Welmerio.System.Welmerio_SystemStates.Instance.CurrentState == Welmerio.System.Welmerio_SystemStates.GameState.PauseMenu)
					ChangeState(AttackingStateId);
				else
					ChangeState(ChasingStateId);
			}
		}

		/// <summary>
		/// Returns false while the layer-0 state is tagged Damage, Scream, Attack or Death.
		/// </summary>
		bool canPerformAction()
		{
			var currentState = _baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0);
			if (currentState.tagHash == damageHashTag)
				return false;
			if (currentState.tagHash == screamHashTag)
				return false;
			if (currentState.tagHash == attackHashTag)
				return false;
			if (currentState.tagHash == deathHashTag)
				return false;

			return true;
		}

		/// <summary>
		/// Called back from the hand trigger; the damage is twice that of the currently selected
		/// attack.
		/// </summary>
		public void AttackHitLeftArm(Collider other)
		{
			Welmerio.Common.Welmerio_Damage damage = new Welmerio.Common.Welmerio_Damage();
			damage.Origin = _baseAI.AiTransform;
			damage.Damage = Attacks[_selectedAttack].Damage * 2;
			damage.DamageId = Welmerio.Common.Welmerio_Damage.DamageType.Melee;
			Welmerio.Player.Welmerio_PlayerControl.Instance.PDamage.TB_PunchDamage(damage);
		}

		public void AttackHitRightArm(Collider other)
		{
			Welmerio.Common.Welmerio_Damage damage = new Welmerio.Common.Welmerio_Damage();
			damage.Origin = _baseAI.AiTransform;
			damage.Damage = Attacks[_selectedAttack].Damage * 2;
			damage.DamageId = Welmerio.Common.Welmerio_Damage.DamageType.Melee;
			Welmerio.Player.Welmerio_PlayerControl.Instance.PDamage.TB_BashDamage(damage);
		}

		/// <summary>
		/// Hits that land while a Damage-tagged animation is playing are ignored, which gives the
		/// boss a short window without damage.
		/// </summary>
		public override void ReceiveDamage(Welmerio.Common.Welmerio_Damage damageObj)
		{
			var currentState = _baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0);
			if (currentState.tagHash == damageHashTag)
				return;

			AkSoundEngine.PostEvent("play_sx_npc_enemy_king_takedamage", _baseAI.AIGameObject);
			_baseAI.AIAnimator.SetTrigger("Damage");
			var health = _baseAI.GetFloatVariable(HealthVariable);
			health -= damageObj.Damage;
			_baseAI.UpdateVariable(HealthVariable, health);
			// Example: at 200 health a 60-point hit leaves 140, which is at or below 150, so a
			// second scream is allowed.
			if (health <= 0.0)
			{
				Die();
			}
			else if (health <= halfHp)
			{
				_screamed = false;
			}
		}

		public override void Die()
		{
			// The final-state guard makes repeated calls do nothing.
			if (CurrentState != FinalStateId)
			{
				ChangeState(FinalStateId);
                if (_baseAI.Shot != null)
                    _baseAI.Shot.PlayShot();
				if (_baseAI.Movement != null)
					_baseAI.Movement.Stop();
				if (_baseAI.Sensor != null)
					_baseAI.Sensor.Stop();

				RightArm.ActivateHit(false);
				LeftArm.ActivateHit(false);
				fullbody.enabled = false;
				grounder.enabled = false;
				// Freezing the rigidbody keeps the corpse from falling or drifting once IK is off.
				_baseAI.AiRigidBody.isKinematic = true;
				_baseAI.AiRigidBody.velocity = Vector3.zero;
				_baseAI.AiRigidBody.useGravity = false;
				_baseAI.AIAnimator.SetTrigger("Die");
				AkSoundEngine.PostEvent("play_sx_npc_enemy_king_die", _baseAI.AIGameObject);
				AkSoundEngine.PostEvent("play_mx_backyard_cin_thebes_death", Welmerio.Player.Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
				if (Welmerio.System.Welmerio_Achievements.Instance != null)
                    Welmerio.System.Welmerio_Achievements.Instance.UnlockAchievement(Welmerio.System.Welmerio_Achievements.Achievement.DEFEAT_KING_OF_THEBES);
            }
		}

		/// <summary>
		/// Stops movement and sensing on any route into the final state, not only through Die.
		/// </summary>
		protected override void onStateChanged(int oldState, int newState)
		{
			if (newState == FinalStateId)
			{
				if (_baseAI.Movement != null)
					_baseAI.Movement.Stop();
				if (_baseAI.Sensor != null)
					_baseAI.Sensor.Stop();
			}
		}

        public override void OnAnimatorEventReceived(string eventId)
        {
            if (eventId == "Walk")
            {
                // Footstep sounds are skipped during cutscenes.
                if(Welmerio.System.Welmerio_SystemStates.Instance.CurrentState != Welmerio.System.Welmerio_SystemStates.GameState.Cutscene)
                    AkSoundEngine.PostEvent("play_sx_npc_enemy_king_fs_walk", _baseAI.AIGameObject);
            }
            else if (eventId == "Run")
            {
                if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState != Welmerio.System.Welmerio_SystemStates.GameState.Cutscene)
                    AkSoundEngine.PostEvent("play_sx_npc_enemy_king_fs_run", _baseAI.AIGameObject);
            }
            else if (eventId == "Charge")
            {
                if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState != Welmerio.System.Welmerio_SystemStates.GameState.Cutscene)
                    AkSoundEngine.PostEvent("play_sx_npc_enemy_king_fs_charge", _baseAI.AIGameObject);
            }
            else if (eventId == "Die")
            {
				// Repeats Die's physics freeze at the point the death animation sends this event.
				RightArm.ActivateHit(false);
				LeftArm.ActivateHit(false);
				fullbody.enabled = false;
				grounder.enabled = false;
				_baseAI.AiRigidBody.isKinematic = true;
				_baseAI.AiRigidBody.velocity = Vector3.zero;
				_baseAI.AiRigidBody.useGravity = false;
				
			}
			else if (eventId == "Dissolve")
			{
				_baseAI.StartCoroutine(Dissolve());
			}
			else if (eventId == "Attack")
			{
                // Arms only the hand that the selected attack swings with and disarms the other.
                if (_selectedAttack == 0)
                {
                    RightArm.ActivateHit(true);
                    LeftArm.ActivateHit(false);
                    AkSoundEngine.PostEvent("play_sx_npc_enemy_king_attack_windup", _baseAI.AIGameObject);
                }
                else if (_selectedAttack == 1)
                {
                    RightArm.ActivateHit(false);
                    LeftArm.ActivateHit(true);
                    AkSoundEngine.PostEvent("play_sx_npc_enemy_king_attack_windup", _baseAI.AIGameObject);
                    AkSoundEngine.PostEvent("play_sx_npc_enemy_king_attack_punch", _baseAI.AIGameObject);
                }
                else
                {
					RightArm.ActivateHit(false);
					LeftArm.ActivateHit(false);
					AkSoundEngine.PostEvent("play_sx_npc_enemy_king_leap_land_grunt", _baseAI.AIGameObject);

					var damageToDeal = calculateAreaDamage(Welmerio.Player.Welmerio_PlayerControl.Instance.PComponents.PTransform.position);
					// Leap damage below 1 is not sent.
					if (damageToDeal >= 1.0f)
					{
						Welmerio.Common.Welmerio_Damage damage = new Welmerio.Common.Welmerio_Damage();
						damage.Origin = _baseAI.AiTransform;
						damage.Damage = damageToDeal;
						damage.DamageId = 0;
						Welmerio.Player.Welmerio_PlayerControl.Instance.PDamage.TB_LeapDamage(damage);
					}
				}
			}
        }

		/// <summary>
		/// Linear falloff over 10 units from the boss. Example: Damage 20 with the player 4 units
		/// away gives a factor of 0.6, so 0.6 × 40 = 24; at 10 units or more the result is 0.
		/// </summary>
		float calculateAreaDamage(Vector3 targetPosition)
		{
			float maxRadius = 10.0f;
			Vector3 distance = targetPosition - _baseAI.AiTransform.position;
			float magnitude = distance.magnitude;
			float factor = (maxRadius - magnitude) / maxRadius;
			float damage = factor * Attacks[_selectedAttack].Damage * 2;
			damage = Mathf.Max(0.0f, damage);
			return damage;
		}

		/// <summary>
		/// Raises _DissolveAmount by 0.5 per second, clamped at 1, so the fade takes about two
		/// seconds. After a further five seconds it marks the boss defeated, which makes
		/// DelayedStart destroy it on later loads, unloads the bank and destroys the object.
		/// </summary>
		public IEnumerator Dissolve()
		{
			if (dissolver != null && dissolver.Length > 0)
			{
				bool run = true;
				float dissolve = 0.0f;
				while (run)
				{
					dissolve += Time.deltaTime * 0.5f;
					for (int i = 0; i < dissolver.Length; i++)
					{
						if (dissolve > 1.0f)
							dissolve = 1.0f;
						dissolver[i].material.SetFloat("_DissolveAmount", dissolve);
					}
					yield return wframe;
					if (dissolve >= 1.0f)
						run = false;
				}
			}

			dissolver = null;
			yield return fives;
			Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.ThebesDefeated = true;
			Welmerio.System.Welmerio_WiseBankLoader.Instance.Unload(Welmerio.System.Welmerio_WiseBankLoader.Banks.npc_thebes);
			Object.Destroy(_baseAI.AIGameObject);
		}
	}
}
