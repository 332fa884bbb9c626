/*
 * Posts two Wwise footstep events when this trigger touches an object on the player's walkable
 * layer. A countdown, decremented every physics step, limits this to once per half second.
 */
using Welmerio;
using Welmerio.Player;
using Welmerio.System;
using UnityEngine;

namespace Welmerio.AI
{
	public class Welmerio_AIFootsteps : MonoBehaviour
	{
		private void Start()
		{
			this.m_go = base.gameObject;
			// A trigger collider is needed for OnTriggerEnter to fire.
			this.m_go.GetComponent<Collider>().isTrigger = true;
		}

		private void FixedUpdate()
		{
			if (this.lastPlayed > 0f)
			{
				this.lastPlayed -= Time.fixedDeltaTime;
			}
		}

		private void OnTriggerEnter(Collider col)
		{
			if (this.isInLayerMask(col.gameObject, Welmerio_PlayerControl.Instance.PPhysics.WalkableLayer) && this.lastPlayed <= 0f)
			{
				this.FootStrike(col.tag);
				this.lastPlayed = 0.5f;
			}
		}

		private bool isInLayerMask(GameObject obj, LayerMask layerMask)
		{
			// Shifts 1 by the object's layer index, so layer 8 tests bit 256 of the mask.
			return (layerMask.value & 1 << obj.layer) > 0;
		}

		public void FootStrike(string tag)
		{
			// Outside the Playing state, strikes are silent but still restart the cooldown.
			if (Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
			{
				return;
			}
			AkSoundEngine.PostEvent("play_sx_npc_bluefairy_fs", this.m_go);
			AkSoundEngine.PostEvent("play_sx_npc_enemy_bluefairy_walk_foley", this.m_go);
		}

		private GameObject m_go;

		private float lastPlayed;
	}
}
