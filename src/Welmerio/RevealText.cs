/*
 * Shows this renderer only while the player reports the amulet in use, or always when no player
 * instance exists. While it is visible, each frame passes the spotlight's position and forward
 * direction to the material. Start caches the light transform and the renderer, and Update does
 * nothing without a renderer.
 */
using Welmerio.Player;
using UnityEngine;

namespace Welmerio
{
	public class RevealText : MonoBehaviour
	{
		private void Start()
		{
			if (this.PlayerSpotLight != null)
			{
				this.lightTransform = this.PlayerSpotLight.transform;
			}
			this.cTransform = base.transform;
			this.rend = base.gameObject.GetComponent<Renderer>();
		}

		private void OnDrawGizmos()
		{
			// The editor can draw gizmos before Start runs, so the transform is cached here as
			// well.
			if (this.cTransform == null)
			{
				this.cTransform = base.transform;
			}
			Color color = Gizmos.color;
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(this.cTransform.position, 0.1f);
			Gizmos.color = color;
		}

		private void Update()
		{
			if (this.rend == null)
			{
				return;
			}
			if (Welmerio_PlayerControl.Instance != null)
			{
				this.IsVisible = Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet;
			}
			else
			{
				this.IsVisible = true;
			}
			if (this.IsVisible)
			{
				if (!this.rend.enabled)
				{
					this.rend.enabled = true;
				}
				if (this.lightTransform != null)
				{
					// Accessing material gives this renderer its own material instance, so other
					// objects sharing the material are unaffected.
					this.rend.material.SetVector("_LightPos", this.lightTransform.position);
					this.rend.material.SetVector("_LightDir", this.lightTransform.forward);
				}
				return;
			}
			if (this.rend.enabled)
			{
				this.rend.enabled = false;
			}
		}

		public Light PlayerSpotLight;

		private Transform lightTransform;

		private Transform cTransform;

		private Renderer rend;

		private bool IsVisible;
	}
}
