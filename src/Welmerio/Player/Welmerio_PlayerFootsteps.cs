/*
 * Plays footstep sounds when this object's trigger touches a collider on the player's walkable
 * layers, at most once every 0.3 seconds. Before posting the walk or run event, the touched
 * object's tag sets the Wwise footstep material switch. Grass and puddle layers are added from the
 * player's state flags. No sound plays while the player's rigidbody is asleep or, unless the
 * player is changing position, while it is not moving.
 */
namespace Welmerio.Player
{
    using global::System.Collections.Generic;
    using UnityEngine;

    [RequireComponent(typeof(Collider))]
    public class Welmerio_PlayerFootsteps : MonoBehaviour
    {
        private GameObject m_go;
        /// <summary>
        /// Cooldown in seconds, counted down in FixedUpdate and reset to 0.3 after each step.
        /// </summary>
        private float lastPlayed = 0.0f;

        void Start()
        {
            m_go = this.gameObject;
            // Forced to a trigger so contacts arrive through OnTriggerEnter.
            m_go.GetComponent<Collider>().isTrigger = true;
        }

        void FixedUpdate()
        {
            if (lastPlayed > 0.0f)
            {
                lastPlayed -= Time.fixedDeltaTime;
            }
        }

        static Dictionary<string, int> ll;

        /// <summary>
        /// Last tag applied, so the switch is only set when the surface changes.
        /// </summary>
        string currentTag = string.Empty;

        void OnTriggerEnter(Collider col)
        {
            // Layer test: an object on layer 8 gives 1 << 8 = 256, which must be set in the
            // walkable mask.
            if (isInLayerMask(col.gameObject, Welmerio_PlayerControl.Instance.PPhysics.WalkableLayer))
            {
                if (lastPlayed <= 0.0f)
                {
                    FootStrike(col.tag);
                    lastPlayed = 0.3f;
                }
            }
        }

        bool isInLayerMask(GameObject obj, LayerMask layerMask)
        {
            int bitshift = 1 << obj.layer;
            if ((layerMask.value & bitshift) > 0) // Extra round brackets required!
                return true;
            return false;
        }

        /// <summary>
        /// Public, so other code can post a step for a given tag without a trigger contact.
        /// </summary>
        public void FootStrike(string tag)
        {
            if (Welmerio_PlayerControl.Instance == null || Welmerio_PlayerControl.Instance.PComponents.RigidBody == null)
            {
                return;
            }

            if (Welmerio_PlayerControl.Instance.PComponents.RigidBody.IsSleeping())
            {
                return;
            }

            // While changing position the speed check is skipped, so a step can sound even at zero
            // velocity.
            if (!Welmerio_PlayerControl.Instance.PStates.IsChangingPosition)
            {
                if (Welmerio_PlayerControl.Instance.PComponents.RigidBody.velocity.magnitude <= 0f)
                {
                    return;
                }
            }
      
            checkMaterial(tag);

            if (Welmerio_PlayerControl.Instance.PStates.IsRunning)
            {
                AkSoundEngine.PostEvent("play_sx_player_fs_run", m_go);
            }
            else
            {
                AkSoundEngine.PostEvent("play_sx_player_fs_walk", m_go);
            }

            if (Welmerio_PlayerControl.Instance.PStates.IsInsideGrassArea)
            {
                AkSoundEngine.PostEvent("play_sx_env_highgrass_rustle", m_go);
            }

            if (Welmerio_PlayerControl.Instance.PStates.IsInsidePuddleArea)
            {
                AkSoundEngine.PostEvent("play_sx_player_fs_layer_puddle_small", m_go);
            }
        }

        /// <summary>
        /// Terrain, Metal and unlisted tags still update currentTag but leave the previous material
        /// switch value in place.
        /// </summary>
        void checkMaterial(string cTag)
        {
            if (currentTag != cTag)
            {
                currentTag = cTag;

                switch (cTag)
                {
                    case "Concrete":
                        AkSoundEngine.SetSwitch("fs_material", "tile", m_go);
                        break;

                    case "Dirty":
                        AkSoundEngine.SetSwitch("fs_material", "dirt", m_go);
                        break;

                    case "Grass":
                        AkSoundEngine.SetSwitch("fs_material", "grass", m_go);
                        break;

                    case "Terrain":
                        break;

                    case "Gravel":
                        AkSoundEngine.SetSwitch("fs_material", "stone", m_go);
                        break;

                    case "Metal":
                        break;

                    case "Wood":
                        AkSoundEngine.SetSwitch("fs_material", "wood", m_go);
                        break;

                    case "WoodStair":
                        AkSoundEngine.SetSwitch("fs_material", "wood", m_go);
                        break;

                    case "Ceramic":
                        AkSoundEngine.SetSwitch("fs_material", "tile", m_go);
                        break;

                    case "Carpet":
                        AkSoundEngine.SetSwitch("fs_material", "carpet", m_go);
                        break;
                }
            }
        }
    }
}
