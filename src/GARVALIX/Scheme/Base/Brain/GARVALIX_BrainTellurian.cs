/*
 * A state-machine brain for one enemy type. It chases the player, picks one of its configured
 * attacks and runs it, while animator events time hitboxes, visual effects, jump physics and
 * damage. Each frame Update first applies shared guards and the glyph-aura cowering logic, then
 * hands off to the chasing or attacking step for the current state. A chosen attack index is kept
 * across frames until the attack runs or its timeout clears it. Death freezes the body, and
 * Dissolve later fades the renderers and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARVALIX.Scheme.Base.Brain
{
	public class GARVALIX_BrainTellurian : GARVALIX_Brain
	{
		/// <summary>
		/// One attack's settings. The code treats index 0 as the arm melee, 1 as the jump and 2 as
		/// the magic beam, so Attacks needs at least three entries.
		/// </summary>
		[System.Serializable]
		public struct ThebesAttacks
		{
			public float Radius;
			public float Damage;
			public int Animation;
			public float CoolDown;
		}

		[Header("Attack State")]
		public ThebesAttacks[] Attacks;
		/// <summary>
		/// State ids compared against CurrentState and passed to ChangeState; their values come
		/// from the base brain.
		/// </summary>
		[HideInInspector]
		[State(StateAttribute.StateColor.White, "Idle State")]
		public int PatrollingStateId;
		[HideInInspector]
		[State(StateAttribute.StateColor.White, "Chasing State")]
		public int ChasingStateId;
		[HideInInspector]
		[State(StateAttribute.StateColor.White, "Attacking State")]
		public int AttackingStateId;

		[Header("Attack VFX")]
		public string ChargingVFXName;
		public string BeamVFXName;

		#region GARVALIX: outside references
		[HideInInspector]
		public GARVALIX_TBArmTrigger LeftArm;
		[HideInInspector]
		public GARVALIX_TBArmTrigger RightArm;
		[HideInInspector]
		public Welmerio_GlyphAura GlyphAura;
		Collider _aiCollider;
		#endregion

		static int damageHashTag = Animator.StringToHash("Damage");
		static int screamHashTag = Animator.StringToHash("Scream");
		static int attackHashTag = Animator.StringToHash("Attack");
		static int deathHashTag = Animator.StringToHash("Death");
		Renderer[] dissolver;

		/// <summary>
		/// Distance to the destination, refreshed only while chasing, so the attacking state reuses
		/// the last chased value.
		/// </summary>
		float _moveDistanceFromTarget;
		/// <summary>
		/// Index into Attacks: chosen at random while chasing, and possibly lowered or forced to
		/// the jump.
		/// </summary>
		int _selectedAttack;
		float _attackTimer;
		/// <summary>
		/// Set when an attack is started, and cleared when its cooldown ends, so each attacking
		/// phase starts exactly one attack.
		/// </summary>
		bool attacked;
		bool attackSelected;
		bool wasInsideAura;

		GameObject _beamVFX;
		GameObject _chargingVFX;
		List<GARVALIX_TEArmTrigger> armsCollider = new List<GARVALIX_TEArmTrigger>();
		/// <summary>
		/// Number of times the player has entered the aura while charging; exits after the 1st, 3rd
		/// and 7th entries trigger a scream.
		/// </summary>
		int m_insideAuraCount;
		bool m_isScreaming;

		/// <summary>
		/// Yield instructions are cached so the coroutines reuse them instead of allocating a new
		/// one on each wait.
		/// </summary>
		WaitForSeconds waitScream = new WaitForSeconds(2.5f);		
		WaitForSeconds waitStart = new WaitForSeconds(0.5f);
		WaitForEndOfFrame wframe = new WaitForEndOfFrame();
		WaitForSeconds fives = new WaitForSeconds(5.0f);

		/// <summary>
		/// Overwritten with 8 seconds each time a new attack is selected; it only counts down while
		/// attack 0 is selected.
		/// </summary>
		float _firstAttackTimeOut = 15.0f;

		public override void Init(GARVALIX _ai)
		{
			base.Init(_ai);

			_aiCollider = _baseAI.AIGameObject.GetComponent<Collider>();

			Welmerio.System.Welmerio_WiseBankLoader.Instance.Load(Welmerio.System.Welmerio_WiseBankLoader.Banks.npc_tellurian);
			
			Transform[] vfx = _baseAI.FindChildTransforms(new string[] { BeamVFXName, ChargingVFXName });
			// Both effects are assigned only when at least two transforms come back and each name
			// matches its expected slot.
			if (vfx != null && vfx.Length > 1)
			{
				if (vfx[0].name == BeamVFXName) _beamVFX = vfx[0].gameObject;
				if (vfx[1].name == ChargingVFXName) _chargingVFX = vfx[1].gameObject;
			}
		}

		/// <summary>
		/// The brain stays inactive until DelayedStart finishes half a second later, so Update does
		/// nothing until then.
		/// </summary>
		public override void Start()
		{
			Active = false;
			_attackTimer = 0.0f;
			_baseAI.StartCoroutine(DelayedStart());
		}

		public IEnumerator DelayedStart()
		{
			yield return waitStart;

			// Renderers are gathered here for Dissolve to use later.
			dissolver = _baseAI.FindChildRenderer();
			Active = true;

			AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_idle", _baseAI.AIGameObject);
		}

		public override void Stop()
		{
			Active = false;
		}

		public void RegisterArmCollider(GARVALIX_TEArmTrigger arm)
		{
			armsCollider.Add(arm);
		}

		public override void Update()
		{
			if (!Active)
				return;

			if (_baseAI.Player.PStates.IsDead)
				return;

			if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState != Welmerio.System.Welmerio_SystemStates.GameState.Playing)
				return;

			if (CurrentState == FinalStateId)
			{
				if (Active) Stop();
				return;
			}

			// While the player charges the amulet inside the aura, the enemy stands still and
			// cowers; the sound and animator flag fire only on the frame it enters.
			if (Welmerio.Player.Welmerio_PlayerControl.Instance.PStates.IsInsideGlyphAura && Welmerio.Player.Welmerio_PlayerControl.Instance.PStates.IsAmuletCharging)
			{
				if (!wasInsideAura)
				{
					m_insideAuraCount++;
					_baseAI.AIAnimator.SetBool("IsProtecting", true);
					AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_cowering", _baseAI.AIGameObject);
				}

				wasInsideAura = true;

				_baseAI.Movement.StopMovement();
				_baseAI.Movement.UpdateRotation(false);
			}
			else
			{
				// On the first frame after the aura ends, the enemy either screams or resumes
				// movement, and then skips the rest of this frame.
				if (wasInsideAura)
				{
					wasInsideAura = false;					
					_baseAI.AIAnimator.SetBool("IsProtecting", false);
					if (m_insideAuraCount == 1 || m_insideAuraCount == 3 || m_insideAuraCount == 7)
					{
						// wasInsideAura has just been cleared, so the guard in Scream lets it run.
						Scream();
					}
					else
					{
						_baseAI.Movement.ResumeMovement();
						_baseAI.Movement.UpdateRotation(true);
					}

					return;
				}
			}

			// Screaming or cowering suspends chasing and attacking until ReleaseScream or the aura
			// exit clears them.
			if (m_isScreaming || _baseAI.AIAnimator.GetBool("IsProtecting"))
				return;

			// The destination follows the player every active frame, in both states.
			_baseAI.Movement.SetDestination(Welmerio.Player.Welmerio_PlayerControl.Instance.PComponents.PTransform.position);
			
			if (CurrentState == ChasingStateId) _moveDistanceFromTarget = _baseAI.Movement.GetDistanceFromTarget();
			if (CurrentState == ChasingStateId) chasingState(); else
			if (CurrentState == AttackingStateId) attackingState();
		}

		void Scream()
		{
			if (wasInsideAura)
				return;

			m_isScreaming = true;
			_baseAI.AIAnimator.SetTrigger("Scream");

			AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_scream", _baseAI.gameObject);

			_baseAI.StartCoroutine(ReleaseScream());
		}


		void attackingState()
		{
			if ((_attackTimer <= 0.0f) && (!attacked))
			{
				// The attack is lowered to a closer one when the target is already inside its
				// radius. Example: with attack 2 chosen, distance 3, Attacks[0].Radius 2 and
				// Attacks[1].Radius 5, the first check fails and the second picks 1.
				if (_selectedAttack > 0)
					if (_moveDistanceFromTarget <= Attacks[0].Radius)
						_selectedAttack = 0;
				if (_selectedAttack > 1)
					if (_moveDistanceFromTarget <= Attacks[1].Radius)
						_selectedAttack = 1;

				attacked = true;
				attackSelected = false;
				_baseAI.AIAnimator.SetInteger("AttackId", Attacks[_selectedAttack].Animation);
				_baseAI.AIAnimator.SetTrigger("Attack");
				// The cooldown doubles as the attack duration; a zero cooldown ends the attack in
				// the same frame.
				_attackTimer = Attacks[_selectedAttack].CoolDown;

				_baseAI.Movement.SlowDownMovement();

				if (_selectedAttack == 2) _chargingVFX.SetActive(true);
				if (_selectedAttack == 0)
				{
					AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_attack_arms", _baseAI.AIGameObject);
					AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_attack_arms_yell", _baseAI.AIGameObject);
				}

				if (_selectedAttack == 1)
				{
					AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_attack_jump", _baseAI.AIGameObject);
				}

				if (_selectedAttack == 2)
				{
					AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_attack_magicspell", _baseAI.AIGameObject);
				}
			}

			if (_attackTimer > 0.0f) _attackTimer -= Time.deltaTime;

			// Once the cooldown runs out, speed is restored, the beam is hidden and control
			// returns to chasing.
			if (_attackTimer <= 0.0f)
			{
				_attackTimer = 0.0f;
				attacked = false;
				_baseAI.Movement.FullSpeedMovement();
				_beamVFX.SetActive(false);
				ChangeState(ChasingStateId);
			}        
		}

		void chasingState()
		{
			// Decisions are skipped during base-layer transitions and while no finite distance is
			// known.
			if (_baseAI.AIAnimator.IsInTransition(0)) return;
			
			if (float.IsInfinity(_moveDistanceFromTarget)) return;

			_attackTimer = 0.0f;

			// A random index in 0 to Attacks.Length-1 is kept until the attack starts or attack 0
			// times out.
			if (!attackSelected)
			{
				attackSelected = true;
				_firstAttackTimeOut = 8f;
				_selectedAttack = Random.Range(0, Attacks.Length);
			}

			if (_selectedAttack == 0 && _firstAttackTimeOut > 0.0f)
				_firstAttackTimeOut -= Time.deltaTime;

			// A target in range only triggers the attack once the enemy faces it; otherwise the
			// method waits for a later frame.
			if ((_moveDistanceFromTarget > 0.0f) && (_moveDistanceFromTarget <= Attacks[_selectedAttack].Radius) && canPerformAction())
			{
				if (!isFacingTarget(Welmerio.Player.Welmerio_PlayerControl.Instance.PComponents.PTransform)) return;

				if ((Welmerio.System.Welmerio_SystemStates.Instance.CurrentState == Welmerio.System.Welmerio_SystemStates.GameState.Playing) ||
					 (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState == Welmerio.System.Welmerio_SystemStates.GameState.PauseMenu))
					ChangeState(AttackingStateId);
				else
					ChangeState(ChasingStateId);

				return;
			}

			// A target beyond the beam radius by more than 0.5 forces the jump. Example: with
			// Attacks[2].Radius 12, a distance of 12.6 jumps.
			if (canPerformAction() && (_moveDistanceFromTarget > Attacks[2].Radius + 0.5f))
			{
				_selectedAttack = 1;
				ChangeState(AttackingStateId);
				return; 
			}

			// After about 8 seconds of failing to reach melee range, the selection is dropped so
			// the next frame rolls a new attack.
			if ((_selectedAttack == 0) && (_firstAttackTimeOut <= 0.0f))
				attackSelected = false;
		}

		/// <summary>
		/// Actions are blocked while the base-layer animator state is tagged Damage, Scream, Attack
		/// or Death.
		/// </summary>
		bool canPerformAction()
		{
			AnimatorStateInfo stateInfo = _baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0);

			if (stateInfo.tagHash == damageHashTag)
				return false;
			if (stateInfo.tagHash == screamHashTag)
				return false;
			if (stateInfo.tagHash == attackHashTag)
				return false;
			if (stateInfo.tagHash == deathHashTag)
				return false;

			return true;
		}

		public void AttackHitLeftArm(Collider other)
		{
			Welmerio.Common.Welmerio_Damage damage = new Welmerio.Common.Welmerio_Damage();
			damage.Origin = _baseAI.AiTransform;
			// Melee damage is twice the selected attack's configured Damage.
			damage.Damage = Attacks[_selectedAttack].Damage * 2;
			damage.DamageId = Welmerio.Common.Welmerio_Damage.DamageType.Melee;

			Welmerio.Player.Welmerio_PlayerControl.Instance.PDamage.TE_Arms_Damage(damage);
		}

		public override void ReceiveDamage(Welmerio.Common.Welmerio_Damage damageObj)
		{
			AnimatorStateInfo stateInfo = _baseAI.AIAnimator.GetCurrentAnimatorStateInfo(0);

			if (stateInfo.tagHash == damageHashTag) return;
		}

		/// <summary>
		/// Ends a scream after 2.5 seconds and gives movement and turning back.
		/// </summary>
		public IEnumerator ReleaseScream()
		{
			yield return waitScream;
			m_isScreaming = false;
			_baseAI.Movement.ResumeMovement();
			_baseAI.Movement.UpdateRotation(true);
		}

		public override void Die()
		{
			// This guard makes repeated calls do nothing. ChangeState runs onStateChanged, which
			// also stops movement and the sensor and disables the arm hitboxes.
			if (CurrentState != FinalStateId)
			{
				this.ChangeState(FinalStateId);

				if (_baseAI.Shot != null) _baseAI.Shot.PlayShot();
				if (_baseAI.Movement != null) _baseAI.Movement.Stop();
				if (_baseAI.Sensor != null) _baseAI.Sensor.Stop();

				_beamVFX.SetActive(false);
				_chargingVFX.SetActive(false);

				_baseAI.AiRigidBody.isKinematic = true;
				_baseAI.AiRigidBody.velocity = Vector3.zero;
				_baseAI.AiRigidBody.useGravity = false;

				_baseAI.AIAnimator.SetTrigger("Die");
				AkSoundEngine.PostEvent("stop_sx_npc_enemy_tellurian_idle", _baseAI.AIGameObject);
			}
		}


		protected override void onStateChanged(int oldState, int newState)
		{
			// Transitions between states, with custom behaviors. (specially for state enter);

			if (newState == FinalStateId)
			{
				if (_baseAI.Movement != null) _baseAI.Movement.Stop();
				if (_baseAI.Sensor != null) _baseAI.Sensor.Stop();

				foreach (var arm in armsCollider)
					arm.ActivateHit(false);

			}
			// Turning is disabled by the PreShoot, Shoot and JumpStart events, and returning to
			// chasing re-enables it.
			if (newState == ChasingStateId)
			{
				_baseAI.Movement.UpdateRotation(true);
			}
		}

		public override void OnAnimatorEventReceived(string eventId)
		{
			// States can react to animator events and call the correct behaviour;

			if (eventId == "Walk")
			{
				// Footstep sounds play only while the game state is Playing.
				if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState != Welmerio.System.Welmerio_SystemStates.GameState.Cutscene)
					if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState == Welmerio.System.Welmerio_SystemStates.GameState.Playing)
						AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_fs_walk", _baseAI.AIGameObject);

				return;
			}

			if (eventId == "Run")
			{
				if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState != Welmerio.System.Welmerio_SystemStates.GameState.Cutscene)
					if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState == Welmerio.System.Welmerio_SystemStates.GameState.Playing)
						AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_fs_run", _baseAI.AIGameObject);

				return;
			}

			// The animator events bracket the window in which every registered arm trigger can
			// deal hits.
			if (eventId == "AttkStart")
			{
				foreach (var arm in armsCollider)
					arm.ActivateHit(true);
				return;
			}
			if (eventId == "AttkStop")
			{
				foreach (var arm in armsCollider)
					arm.ActivateHit(false);
				return;
			}

			if (eventId == "PreShoot")
			{
				_baseAI.Movement.UpdateRotation(false);
				return;
			}

			// The charging effect is swapped for the beam; the beam is hidden when the attack
			// cooldown ends or on death.
			if (eventId == "Shoot")
			{
				_baseAI.Movement.UpdateRotation(false);
				_chargingVFX.SetActive(false);
				_beamVFX.SetActive(true);
				return;
			}

			// Gravity and the collider are disabled for the airborne part of the jump, and JumpEnd
			// restores them.
			if (eventId == "JumpStart")
			{
				_baseAI.Movement.UpdateRotation(false);
				_baseAI.AiRigidBody.useGravity = false;
				_baseAI.Movement.ApplyGravity = false;
				_aiCollider.enabled = false;

				return;
			}
			if (eventId == "JumpEnd")
			{
				_baseAI.Movement.UpdateRotation(true);
				_baseAI.AiRigidBody.useGravity = true;
				_aiCollider.enabled = true;
				_baseAI.Movement.ApplyGravity = true;

				// The player's position is captured here, at landing, and the area damage is
				// measured from it.
				_baseAI.StartCoroutine(doJumpDamage(Welmerio.Player.Welmerio_PlayerControl.Instance.PComponents.PTransform.position));
				return;
			}

			if (eventId == "ShootHitAlex")
			{
				Welmerio.Common.Welmerio_Damage dmg = new Welmerio.Common.Welmerio_Damage();
				dmg.Origin = _baseAI.AiTransform;
				dmg.Damage = 50000;
				dmg.DamageId = 7;
				Welmerio.Player.Welmerio_PlayerControl.Instance.PDamage.TE_MagicDamage(dmg);
				return;
			}

			// Both arm triggers must be assigned before this event fires.
			if (eventId == "Die")
			{
				RightArm.ActivateHit(false);
				LeftArm.ActivateHit(false);
				_baseAI.AiRigidBody.isKinematic = true;
				_baseAI.AiRigidBody.velocity = Vector3.zero;
				_baseAI.AiRigidBody.useGravity = false;
			}
		}

		public IEnumerator doJumpDamage(Vector3 targetPosition)
		{
			// The damage is checked two frames after landing; it uses the enemy's position at that
			// time but the player position captured at landing.
			yield return wframe;
			yield return wframe;

			float damage = this.calculateAreaDamage(targetPosition);

			// Damage below 1 is dropped, which covers every distance of about 9.95 or more.
			if (damage >= 1.0f)
			{
				Welmerio.Common.Welmerio_Damage dmg = new Welmerio.Common.Welmerio_Damage();
				dmg.Origin = _baseAI.AiTransform;
				dmg.Damage = damage;
				dmg.DamageId = 0;

				Welmerio.Player.Welmerio_PlayerControl.Instance.PDamage.TE_Jump_Damage(dmg);
			}
		}

		private float calculateAreaDamage(Vector3 targetPosition)
		{
			float effectiveRange = 10f;
			Vector3 distance = targetPosition - _baseAI.AiTransform.position;
			float mag = distance.magnitude;
			// Damage falls off linearly to zero at 10 units: (10 - d) / 10 * 200, clamped at 0.
			// Example: d = 4 gives 0.6 * 200 = 120; d = 12 gives a negative value, clamped to 0.
			float damageFactor = (effectiveRange - mag) / effectiveRange;
			float damage = (damageFactor * 100.0f) * 2;
			damage = Mathf.Max(0.0f, damage);

			return damage;
		}

		public IEnumerator Dissolve()
		{
			if (dissolver != null && dissolver.Length > 0)
			{
				bool loop = true;
				float dissolve = 0f;

				while (loop)
				{
					// The amount rises by 0.5 per second, so a full dissolve takes about two
					// seconds.
					dissolve += Time.deltaTime * 0.5f;

					for (int i = 0; i < dissolver.Length; i++)
					{
						if (dissolve > 1.0f)
							dissolve = 1.0f;

						// The amount is written through each renderer's material, which in Unity
						// gives that renderer its own material instance.
						dissolver[i].material.SetFloat("_DissolveAmount", dissolve);
					}

					yield return wframe;

					if (dissolve >= 1.0f)
						loop = false;
				}
			}

			// After the fade, or at once if there are no renderers, the object is destroyed five
			// seconds later.
			dissolver = null;

			yield return fives;
			Object.Destroy(_baseAI.AIGameObject);
		}
	}
}
