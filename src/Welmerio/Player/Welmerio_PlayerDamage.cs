/*
 * Applies hits to the player. Public entry points for each attack type check the game state and
 * usually the damage flag, pick an animator DamageId from the attacker's facing, fire the Damage
 * trigger, start a coroutine that drains health over several frames, and play rumble, camera shake
 * and sounds. Each frame, Update watches the animator's Damage-tagged states to keep
 * IsRecivingDamage set and menus hidden during the reaction, then clears the flag and calls Die
 * once the reaction ends at zero health. Die switches the game to Dying, which makes
 * canReceiveDamage refuse later hits, and opens the game-over menu seven seconds later. Some
 * attacks hand death to a TB_CheckDeath callback or to a dissolve effect instead.
 */
using System.Collections;
using UnityEngine;
using Welmerio.Common;
using Welmerio.IGUI;
using Welmerio.System;
using Welmerio.Menu;

namespace Welmerio.Player
{
    public class Welmerio_PlayerDamage : MonoBehaviour
    {
        /// <summary>
        /// Compared with the tag of the next and current animator states, so any Damage-tagged
        /// state counts, whatever its name.
        /// </summary>
        private static int DamageHashTag = Animator.StringToHash("Damage");

        [HideInInspector]
        public Welmerio_PlayerControl Player;


        [Header("Blue Fairy")]
        public Transform BF_F_HugPosition;
        public Transform BF_B_HugPosition;

        [Header("Burning Crimson")]
        public GameObject AlexDissolvePrefab;
        

        void Start()
        {
			if (Welmerio_PlayerControl.Instance != null)
            {
                Player = Welmerio_PlayerControl.Instance;
            }
        }
      
        void Update()
        {
            if (Player == null || Player.Profile == null)
            {
                return;
            }            
    
            waitDamageEnd();
        }

        /// <summary>
        /// Turns the player dead: hides open symbol and inventory panels, marks the state flags,
        /// counts the death on the profile and schedules the game-over menu. Callers trigger the
        /// Die animation themselves where they want one.
        /// </summary>
        public void Die()
        {
            // Several paths can reach Die for the same death (the drain coroutine, waitDamageEnd,
            // TB_CheckDeath, bcDissolvePlayer), and this guard makes every call after the first do
            // nothing.
            if (Player.PStates.IsDying)
            {
                return;
            }

            if (Welmerio_Symbols.Instance.CanControll)
            {
                Welmerio_Symbols.Instance.HideSymbols();
            }

            if (Welmerio_Inventory.Instance.CanControll)
            {
                Welmerio_Inventory.Instance.HideInventory();
            }

            // The Dying state makes canReceiveDamage reject further hits and stops waitDamageEnd,
            // which only runs while the state is Playing.
            Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Dying);

            Player.PStates.IsDying = true;
            Player.PStates.IsDead = true;
            Player.PStates.IsUsingFlashLight = false;
            Player.PStates.IsUsingAmulet = false;
            Player.PStates.IsUsingFlashLight = false;

            Player.PComponents.LookAt.enabled = false;

            Player.Profile.CurrentProfile.TotalDeath++;

            // gameOver is resolved by name, so the string must match the method name.
            Invoke("gameOver", 7f);

            if (Welmerio_Achievements.Instance != null)
            {
                Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.PLAYER_DEATH);
            }          
        }

        void gameOver()
        {
            if (Welmerio_GameOverMenu.Instance != null)
            {
                Welmerio_GameOverMenu.Instance.ShowMenu();
            }
        }

        /// <summary>
        /// Copies local positions and rotations from the player's hierarchy onto the same-named
        /// children of target, depth first, so a spawned copy takes the player's current pose.
        /// </summary>
        void MatchChildrenTransform(Transform source, Transform target)
        {
            foreach(Transform obj in source.transform)
            {
                // Any child whose name contains AimTransform is skipped together with its whole
                // subtree.
                if (obj.name.Contains("AimTransform"))
                {
                    continue;
                }

                // A plain name makes Find search only target's direct children, so both
                // hierarchies must match level by level. Unmatched children keep their own pose.
                Transform t = target.Find(obj.name);
                if (t != null)
                {
                    MatchChildrenTransform(obj, t);
                    t.localPosition = obj.localPosition;
                    t.localRotation = obj.localRotation;
                }
            }
        }


        /// <summary>
        /// Generic hit: rumble, health drain with its own death check, hit sounds, then a
        /// directional reaction animation. It has no IsRecivingDamage guard, so hits landing during
        /// a reaction still drain health.
        /// </summary>
        public void ReceiveDamage(Welmerio_Damage damageObj)
        {
            if (!canReceiveDamage())
                return;

            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);

            // Starts the frame-by-frame drain; with the CHE_MaximumLife cheat on, no health is
            // taken.
            decreaseHP(damageObj.Damage);
            damageSVFX();

            // Compares the player's forward with the damage origin's forward. Equal directions
            // give 1, opposite directions give -1, and perpendicular ones give 0. At 0 neither
            // branch below runs and the animator keeps its previous DamageId.
            float dot = Vector3.Dot(Player.PComponents.PTransform.forward, damageObj.Origin.forward);

            if (dot > 0)//FRONT
            {
                if (damageObj.DamageId == Welmerio_Damage.DamageType.Melee)//FRONT
                {
                    Player.PComponents.Animator.SetInteger("DamageId", 2);
                }
                else if (damageObj.DamageId == 1)//BACK
                {
                    Player.PComponents.Animator.SetInteger("DamageId", 3);
                }
                else//LEFT - RIGHT
                {
                    Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
                }
            }
            else if (dot < 0)//BACK
            {
                Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            }

            Player.PStates.IsRecivingDamage = true;
            Player.PComponents.Animator.SetTrigger("Damage");
        }

        /// <summary>
        /// Shared hit feedback. It also sets the damage flag and drops the amulet, so callers that
        /// skip their own flag still enter the damage state.
        /// </summary>
        void damageSVFX()
        {
            Player.PStates.IsRecivingDamage = true;
            Player.PStates.IsUsingAmulet = false;
            AkSoundEngine.PostEvent("play_sx_player_takedamage", Player.PComponents.PTransform.gameObject);

            // The second hit sound is posted in every scene except D_House.
            if(Welmerio_SystemStates.Instance.CurrentScene != Welmerio_SystemStates.Scenes.D_House)
                AkSoundEngine.PostEvent("play_sx_player_generic_dealdamage", Player.PComponents.PTransform.gameObject);
        }

        /// <summary>
        /// Health-only damage: sounds and a drain with death check, but no game-state check, no
        /// animation and no rumble.
        /// </summary>
        public void ReceiveDamage(float damage)
        {
            damageSVFX();

            if (!Player.PStates.CHE_MaximumLife)
            {
                StartCoroutine(decreaseHealth(Player.Profile.CurrentProfile, damage));
            }
        }

        /// <summary>
        /// Starts a hug reaction with DamageId 5 (front) or 6 (back), which waitDamageEnd treats as
        /// backpack-hiding IDs. No health is taken here.
        /// </summary>
        public void BF_HugStart(bool front)
        {
            Player.PStates.IsRecivingDamage = true;
            Player.PStates.IsUsingAmulet = false;

            if (front)
            {
                Player.PComponents.Animator.SetInteger("DamageId", 5);
            }
            else
            {
                Player.PComponents.Animator.SetInteger("DamageId", 6);
            }

            Player.PComponents.Animator.SetTrigger("Damage");
        }

        /// <summary>
        /// Drains health once per frame until the target is reached, then handles death or the
        /// low-health tip and finally runs the optional named callback. Each frame subtracts the
        /// running total of 0.2 steps, so the drop speeds up. Example: health 10, damage 1, target
        /// 9. Frame one takes 0.2 (9.8), frame two takes 0.4 (9.4), and frame three takes 0.6 to
        /// reach 8.8, which is below 9, so health clamps to 9 and the loop stops. Zero damage skips
        /// the loop.
        /// </summary>
        IEnumerator decreaseHealth(Welmerio_Profile prf, float damage, bool checkDeath = true, string callback = null)
        {
            Player.PStates.IsSubtractingHealth = true;

            // Target health. The loop clamps to it, so the total taken is exactly the damage
            // unless 0 is reached first. What another drain or a heal changes meanwhile moves the
            // target with it.
            float nHealth = prf.CurrentHealth - damage;
            float lastHealth = prf.CurrentHealth;
            float addDamage = 0;

            while(addDamage < damage)
            {
                // Set again every frame because another drain that finishes clears this shared
                // flag while this one is still running.
                Player.PStates.IsSubtractingHealth = true;

                nHealth -= lastHealth - prf.CurrentHealth;

                addDamage += 0.2f;

                prf.CurrentHealth -= addDamage;

                // Reaching 0 stops the drain at once; the death check below then sees it.
                if (prf.CurrentHealth <= 0)
                {
                    prf.CurrentHealth = 0;
                    break;
                }

                // Clamping here makes the total taken equal to the damage even when the last step
                // overshoots.
                if (prf.CurrentHealth < nHealth)
                {
                    prf.CurrentHealth = nHealth;
                    break;
                }

                lastHealth = prf.CurrentHealth;
                yield return new WaitForEndOfFrame();
            }

            Player.PStates.IsSubtractingHealth = false;


            // Callers that pass checkDeath false handle death themselves, through the callback or
            // a dissolve.
            if (checkDeath && Player.Profile.CurrentProfile.CurrentHealth <= 0)
            {
                Player.Profile.CurrentProfile.CurrentHealth = 0;
                Die();

                Player.PComponents.Animator.SetTrigger("Die");
                AkSoundEngine.PostEvent("play_vx_alex_wild_death", Player.gameObject);
            }
            else
            {
                float healPoint = 50;
                int healthSlots = Player.Profile.CurrentProfile.HealthSlots;
                float totalLife = healPoint * healthSlots;
                // Health as a fraction of 50 points per slot. Example: with 3 slots the total is
                // 150, and health 30 gives 0.2, which is at or below 0.25, so the heal tip is
                // shown.
                float percentage = Player.Profile.CurrentProfile.CurrentHealth / totalLife;

                if (percentage <= 0.25f)
                {
                    // The profile records the HealTip0 guide, so this tip appears only once per
                    // profile.
                    if (!Welmerio_ProfileManager.Instance.VisualizedGuide("HealTip0"))
                    {

                        Welmerio_HelperMessage.Instance.ShowHeal(15f);

                        Welmerio_ProfileManager.Instance.VisualizeGuide("HealTip0");
                    }
                }
            }
            

            if (!string.IsNullOrEmpty(callback))
            {
                // Runs after the drain finishes, so a callback such as TB_CheckDeath sees the
                // final health.
                Invoke(callback, 0f);
            }

            // Shown after the first damage whose drain completes and reaches this point, then
            // recorded so it does not repeat.
            if (!Welmerio_ProfileManager.Instance.VisualizedGuide("UseHealth"))
            {
                Welmerio_HelperMessage.Instance.ShowHeal(15f);
                Welmerio_ProfileManager.Instance.VisualizeGuide("UseHealth");
            }
        }

        /// <summary>
        /// While the animator is heading into or playing a Damage-tagged state, keeps the damage flag set and
        /// closes menus. Once it leaves, clears the flag, then either kills the player at 0 health
        /// or restores the backpack. Does nothing outside Playing or after death.
        /// </summary>
        void waitDamageEnd()
        {
            // After death or outside Playing, the damage flag is left as it is.
            if (Player.PStates.IsDead || Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
            {
                return;
            }

        
            // Checking the next state as well as the current one covers the transition into the
            // reaction, before the current state carries the tag.
            if (Player.PComponents.Animator.GetNextAnimatorStateInfo(0).tagHash == DamageHashTag ||
                Player.PComponents.Animator.GetCurrentAnimatorStateInfo(0).tagHash == DamageHashTag)
            {
                Player.PStates.IsRecivingDamage = true;
                int dmgID = Player.PComponents.Animator.GetInteger("DamageId");

                // IDs 5 and 6 come from BF_HugStart. During these reactions the backpack is
                // hidden, and it is restored when the reaction ends.
                if (dmgID == 5 || dmgID == 6 || dmgID == 7)
                {
                    Player.PBackPack.EnableBackPack(false);
                }
           
                if (Welmerio_Symbols.Instance.CanControll)
                {
                    Welmerio_Symbols.Instance.HideSymbols();
                }

                if (Welmerio_Inventory.Instance.CanControll)
                {
                    Welmerio_Inventory.Instance.HideInventory();
                }
                
                Player.PStates.IsSelectingGlyph = false;
                Player.PStates.IsUsingAmulet = false;

            }
            else if (Player.PStates.IsRecivingDamage)
            {
                // The reaction has just ended. This branch runs once, because the flag is cleared
                // here.
                Player.PStates.IsRecivingDamage = false;

                // Catches a death whose drain did not call Die itself, for example one started
                // with checkDeath false and no callback.
                if (Player.Profile.CurrentProfile.CurrentHealth <= 0)
                {
                    Player.Profile.CurrentProfile.CurrentHealth = 0;
                    Die();
                    
                    return;
                }

                Player.PBackPack.EnableBackPack(true);
            }
        }

        /// <summary>
        /// Hits are refused in Action, Cutscene, Dying, Puzzle, Question and GameOverMenu, and
        /// allowed in Playing and every other state.
        /// </summary>
        bool canReceiveDamage()
        {
            if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Action ||
                Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Cutscene ||
                Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Dying ||
                Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Puzzle ||
                Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Question ||
                Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.GameOverMenu)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts a drain on the current profile unless the CHE_MaximumLife cheat is on. Defaults
        /// keep the drain's own death check.
        /// </summary>
        void decreaseHP(float damage, bool checkDeath = true, string callback = null)
        {
            if (!Player.PStates.CHE_MaximumLife)
            {
                StartCoroutine(decreaseHealth(Player.Profile.CurrentProfile, damage, checkDeath, callback));
            }
        }

        /// <summary>
        /// Sets the damage flag, fires the Damage trigger and plays a random pain voice line.
        /// </summary>
        void startDamageAnimation()
        {
            this.Player.PStates.IsRecivingDamage = true;
            this.Player.PComponents.Animator.SetTrigger("Damage");
            playPainVO();
        }

        /// <summary>
        /// Fatal fire attack: blocked during a reaction, inside a dream catcher or with the
        /// maximum-life cheat. It drains without a death check and always dissolves the player two
        /// seconds later.
        /// </summary>
        public void BC_Damage(Welmerio_Damage damageObj)
        {
            if (!canReceiveDamage() || Player.PStates.IsRecivingDamage || Player.PStates.IsInsideDreamCatcher || Player.PStates.CHE_MaximumLife)
                return;

            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);
            Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            startDamageAnimation();

            decreaseHP(damageObj.Damage, false);

            Player.PComponents.Camera.ShakeCamera(2.5f, 3f);
            damageSVFX();
            // bcDissolvePlayer calls Die whatever health remains, so this hit always kills.
            Invoke("bcDissolvePlayer", 2f);

            AkSoundEngine.PostEvent("play_sx_npc_enemy_burningcrimson_attack_hit", Player.PComponents.PTransform.gameObject);
        }

        /// <summary>
        /// Hides the player's renderers, spawns the dissolve prefab posed like the player and then
        /// calls Die.
        /// </summary>
        void bcDissolvePlayer()
        {
            Player.RenderPlayerOnOff(false);

            GameObject g = Instantiate(AlexDissolvePrefab);
            Transform t = g.transform;

            t.position = Player.PComponents.PTransform.position;
            t.rotation = Player.PComponents.PTransform.rotation;

            MatchChildrenTransform(Player.PComponents.PTransform, t);

            Die();
        }


        /// <summary>
        /// Directional hit that passes TB_CheckDeath as the drain callback, so death is decided
        /// after the drain ends and uses DeathId 0.
        /// </summary>
        public void TB_Damage(Welmerio_Damage damageObj)
        {
            if (!canReceiveDamage() || Player.PStates.IsRecivingDamage )
            {
                return;
            }

            float dot = Vector3.Dot(Player.PComponents.PTransform.forward, damageObj.Origin.forward);

            if (dot > 0)//FRONT
            {
                Player.PComponents.Animator.SetInteger("DamageId", 2);
            }
            else if (dot < 0)//BACK
            {
                Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            }

            Player.PStates.IsRecivingDamage = true;
            Player.PComponents.Animator.SetTrigger("Damage");
            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);

            // Sets the flag and trigger again and adds the pain voice line.
            startDamageAnimation();

            decreaseHP(damageObj.Damage, false, "TB_CheckDeath");

            Player.PComponents.Camera.ShakeCamera(2f, 1.8f);
            damageSVFX();
        }

        /// <summary>
        /// Same flow as TB_Damage, plus a punch hit sound.
        /// </summary>
        public void TB_PunchDamage(Welmerio_Damage damageObj)
        {
            if (!canReceiveDamage() || Player.PStates.IsRecivingDamage)
            {
                return;
            }

            float dot = Vector3.Dot(Player.PComponents.PTransform.forward, damageObj.Origin.forward);

            if (dot > 0)//FRONT
            {
                Player.PComponents.Animator.SetInteger("DamageId", 2);
            }
            else if (dot < 0)//BACK
            {
                Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            }

            Player.PStates.IsRecivingDamage = true;
            Player.PComponents.Animator.SetTrigger("Damage");
            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);

            startDamageAnimation();

            decreaseHP(damageObj.Damage, false, "TB_CheckDeath");

            Player.PComponents.Camera.ShakeCamera(2f, 1.8f);
            damageSVFX();

            AkSoundEngine.PostEvent("play_sx_npc_enemy_king_attack_punch_hit", Player.PComponents.PTransform.gameObject);
        }

        /// <summary>
        /// Same flow as TB_Damage, plus a leap hit sound.
        /// </summary>
        public void TB_LeapDamage(Welmerio_Damage damageObj)
        {
            if (!canReceiveDamage() || Player.PStates.IsRecivingDamage)
            {
                return;
            }

            float dot = Vector3.Dot(Player.PComponents.PTransform.forward, damageObj.Origin.forward);

            if (dot > 0)//FRONT
            {
                Player.PComponents.Animator.SetInteger("DamageId", 2);
            }
            else if (dot < 0)//BACK
            {
                Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            }

            Player.PStates.IsRecivingDamage = true;
            Player.PComponents.Animator.SetTrigger("Damage");
            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);

            startDamageAnimation();

           decreaseHP(damageObj.Damage, false, "TB_CheckDeath");

            Player.PComponents.Camera.ShakeCamera(2f, 1.8f);
            damageSVFX();

            AkSoundEngine.PostEvent("play_sx_npc_enemy_king_attack_leap_hit", Player.PComponents.PTransform.gameObject);
        }


        /// <summary>
        /// Same flow as TB_Damage, plus a bash hit sound.
        /// </summary>
        public void TB_BashDamage(Welmerio_Damage damageObj)
        {
            if (!canReceiveDamage() || Player.PStates.IsRecivingDamage)
            {
                return;
            }

            float dot = Vector3.Dot(Player.PComponents.PTransform.forward, damageObj.Origin.forward);

            if (dot > 0)//FRONT
            {
                Player.PComponents.Animator.SetInteger("DamageId", 2);
            }
            else if (dot < 0)//BACK
            {
                Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            }

            Player.PStates.IsRecivingDamage = true;
            Player.PComponents.Animator.SetTrigger("Damage");
            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);

            startDamageAnimation();

            decreaseHP(damageObj.Damage, false, "TB_CheckDeath");

            Player.PComponents.Camera.ShakeCamera(2f, 1.8f);
            damageSVFX();

            AkSoundEngine.PostEvent("play_sx_npc_enemy_king_attack_bash_hit", Player.PComponents.PTransform.gameObject);
        }

        /// <summary>
        /// Drain callback used by the TB_, MC_ and TE_ directional attacks. At zero health or below
        /// it calls Die and plays the death animation with DeathId 0, leaving the health value
        /// unchanged.
        /// </summary>
        void TB_CheckDeath()
        {
            if (Player.Profile.CurrentProfile.CurrentHealth <= 0)
            {
                Die();
                Player.PComponents.Animator.SetInteger("DeathId", 0);
                Player.PComponents.Animator.SetTrigger("Die");
            }
        }




//*Blue Fairy
        public void BF_ReceiveDamage(Welmerio_Damage damageObj)
        {
            // Same flow as ReceiveDamage(Welmerio_Damage), including its death check and the lack
            // of an IsRecivingDamage guard, plus a Blue Fairy hit sound.
            if (!canReceiveDamage())
                return;

            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);

            decreaseHP(damageObj.Damage);
            damageSVFX();

            float dot = Vector3.Dot(Player.PComponents.PTransform.forward, damageObj.Origin.forward);

            if (dot > 0)//FRONT
            {
                if (damageObj.DamageId == Welmerio_Damage.DamageType.Melee)//FRONT
                {
                    Player.PComponents.Animator.SetInteger("DamageId", 2);
                }
                else if (damageObj.DamageId == 1)//BACK
                {
                    Player.PComponents.Animator.SetInteger("DamageId", 3);
                }
                else//LEFT - RIGHT
                {
                    Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
                }
            }
            else if (dot < 0)//BACK
            {
                Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            }

            Player.PStates.IsRecivingDamage = true;
            Player.PComponents.Animator.SetTrigger("Damage");

            AkSoundEngine.PostEvent("play_sx_player_takedamage_bluefairy", Player.PComponents.PTransform.gameObject);
        }


//*Red Moonchild 
        public void MC_Damage(Welmerio_Damage damageObj)
        {
            // Same flow as TB_Damage, with death handled by TB_CheckDeath, plus a Moonchild hit
            // sound.
            if (!canReceiveDamage() || Player.PStates.IsRecivingDamage)
                return;

            
            float dot = Vector3.Dot(Player.PComponents.PTransform.forward, damageObj.Origin.forward);

            if (dot > 0)//FRONT
            {
                Player.PComponents.Animator.SetInteger("DamageId", 2);
            }
            else if (dot < 0)//BACK
            {
                Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            }

            Player.PStates.IsRecivingDamage = true;
            Player.PComponents.Animator.SetTrigger("Damage");
            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);

            startDamageAnimation();

            decreaseHP(damageObj.Damage, false, "TB_CheckDeath");

            Player.PComponents.Camera.ShakeCamera(2f, 1.8f);
            damageSVFX();

            AkSoundEngine.PostEvent("play_sx_player_takedamage_moonchild", Player.PComponents.PTransform.gameObject);
        }


//*TELLURIAN
        public void TE_MagicDamage(Welmerio_Damage damageObj)
        {
            // Same flow as BC_Damage: drain without a death check, then a dissolve that calls Die
            // two seconds later.
            if (!canReceiveDamage() || Player.PStates.IsRecivingDamage || Player.PStates.IsInsideDreamCatcher || Player.PStates.CHE_MaximumLife)
                return;

            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);
            Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            startDamageAnimation();

            decreaseHP(damageObj.Damage, false);

            Player.PComponents.Camera.ShakeCamera(2.5f, 3f);
            damageSVFX();
            Invoke("bcDissolvePlayer", 2f);

            AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_attack_magicspell_hit", Player.PComponents.PTransform.gameObject);
        }

        public void TE_Jump_Damage(Welmerio_Damage damageObj)
        {
            // Like TB_Damage, but also refused while the CHE_MaximumLife cheat is on.
            if (!canReceiveDamage() || Player.PStates.IsRecivingDamage || Player.PStates.CHE_MaximumLife)
            {
                return;
            }

            float dot = Vector3.Dot(Player.PComponents.PTransform.forward, damageObj.Origin.forward);

            if (dot > 0)//FRONT
            {
                Player.PComponents.Animator.SetInteger("DamageId", 2);
            }
            else if (dot < 0)//BACK
            {
                Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            }

            Player.PStates.IsRecivingDamage = true;
            Player.PComponents.Animator.SetTrigger("Damage");
            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);

            startDamageAnimation();

            decreaseHP(damageObj.Damage, false, "TB_CheckDeath");

            Player.PComponents.Camera.ShakeCamera(2f, 1.8f);
            damageSVFX();

            AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_attack_jump_hit", Player.PComponents.PTransform.gameObject);
        }

        public void TE_Arms_Damage(Welmerio_Damage damageObj)
        {
            // Like TE_Jump_Damage, with an arms hit sound.
            if (!canReceiveDamage() || Player.PStates.IsRecivingDamage || Player.PStates.CHE_MaximumLife)
            {
                return;
            }

            float dot = Vector3.Dot(Player.PComponents.PTransform.forward, damageObj.Origin.forward);

            if (dot > 0)//FRONT
            {
                Player.PComponents.Animator.SetInteger("DamageId", 2);
            }
            else if (dot < 0)//BACK
            {
                Player.PComponents.Animator.SetInteger("DamageId", damageObj.DamageId);
            }

            Player.PStates.IsRecivingDamage = true;
            Player.PComponents.Animator.SetTrigger("Damage");
            Player.PComponents.PInput.VibrateForSeconds(1f, 1f, 0.3f);

            startDamageAnimation();

            decreaseHP(damageObj.Damage, false, "TB_CheckDeath");

            Player.PComponents.Camera.ShakeCamera(2f, 1.8f);
            damageSVFX();

            AkSoundEngine.PostEvent("play_sx_npc_enemy_tellurian_attack_arms_hit", Player.PComponents.PTransform.gameObject);
        }


        void playPainVO()
        {
            string[] painSounds = {
                "play_vx_alex_wild_pain", 
                "play_vx_alex_wild_short_pains", 
                "play_vx_alex_wild_grunt", 
                "play_vx_alex_wild_scream", 
                "play_vx_alex_wild_small_exertion"
            };

            // The integer overload of Random.Range excludes its maximum, so the index runs from 0
            // to 4.
            int i = Random.Range(0, painSounds.Length);
            AkSoundEngine.PostEvent(painSounds[i], Player.gameObject);

        }

    }
}
