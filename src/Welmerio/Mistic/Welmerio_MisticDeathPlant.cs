/*
 * Runs a vine barrier that blocks a scene portal and a pickable object until it is unlocked. While
 * active, it shows 0.2 emission intensity when powered and 0 otherwise. Unlocking opens the portal
 * and dissolves the vines over about 100 frames. Only after that does it free the pickable and
 * destroy the object. A negative GlyphId dissolves the vines on the first matching frame, without
 * the base unlock.
 */
using UnityEngine;
using System.Collections;

using Welmerio.Mistic;
using Welmerio.System;
using Welmerio.Scene;
using Welmerio.Interaction;


namespace Welmerio.Mistic
{
	public class Welmerio_MisticDeathPlant : Welmerio_MisticObject
	{
		public Material PlantMaterial;
		[Header("Portal")]
		public Welmerio_ScenePortal ScenePortal;
		[Header("Pickable")]
		public Welmerio_PickableObject Pickable;
		public Color EmissionColor;
		private Color finalColor;

		[Header("* Emission Animation *")]
		public float Duration = 1f;
		public AnimationCurve IntensityOvertime = new AnimationCurve();

		private bool running = true;
		private WaitForEndOfFrame frm = new WaitForEndOfFrame();

		public override void Init()
		{
			// An already unlocked plant frees its pickable and goes straight to its dissolve without
			// playing the barrier sound.
			if(IsUnlocked)
			{
				running = false;
				if(Pickable != null)
					Pickable.IsLocked = false;
				diePlant();
				return;
			}

			running = true;

			if(PlantMaterial != null)
			{
				PlantMaterial.SetFloat("_DissolveAmount", 0f);
			}

			AkSoundEngine.PostEvent("play_sx_env_barrier_vines", gameObject);

			// Glyph 0 in the backyard scene is the forest gate, which has its own extra loop
			// sound.
			if (GlyphId == 0)
			{
				if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.E_Backyard)
				{
					AkSoundEngine.PostEvent("play_sx_env_forest_gate", gameObject);
				}
			}

			PlantMaterial.SetFloat("_Intensity", 0f);
		}

		public override void Loop()
		{
			if(!running)
			{
				return;
			}

			if(!doesPlayerLocationMatch())
			{
				return;
			}

			// This dissolve skips base.UnlockElement and the stop sounds.
			if(GlyphId < 0)
			{
				running = false;
				diePlant();
				return;
			}

			if(ScenePortal != null && !IsUnlocked)
			{
				// Keeps re-closing the portal every frame while the barrier is locked, so other
				// scripts can't leave it open.
				ScenePortal.CanLoadScene = false;
			}

			if(!IsReceivingPower)
			{
				PlantMaterial.SetFloat("_Intensity", 0f);
			}
			else
			{
				PlantMaterial.SetFloat("_Intensity", 0.2f);
			}
		}

		/// <summary>
		/// Closes the portal again after the fight if the barrier is still locked.
		/// </summary>
		public void FinishThebesFight()
		{
			if(!IsUnlocked)
			{
				if(ScenePortal != null)
					ScenePortal.CanLoadScene = false;
			}
		}

		public override void UnlockElement()
		{
			base.UnlockElement();
			// diePlant opens the portal right away. The pickable waits until the dissolve
			// finishes.
			diePlant();
			AkSoundEngine.PostEvent("stop_sx_env_barrier_vines", gameObject);
			if (GlyphId == 0)
			{
				if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.E_Backyard)
				{
					AkSoundEngine.PostEvent("stop_sx_env_forest_gate", gameObject);
					AkSoundEngine.PostEvent("play_sx_int_forest_gate_unlock", gameObject);
				}
			}
		}

		private void diePlant()
		{
			if(ScenePortal != null)
			{
				ScenePortal.CanLoadScene = true;
			}

			StartCoroutine(waitDestroy());
		}

		IEnumerator waitDestroy()
		{
			yield return frm;

			float d = 0f;

			while(d < 1f)
			{
				d += 0.01f;
				// Clamps the final step, so the shader never gets a value above 1.
				if(d > 1f)
				{
					d = 1f;
				}

				PlantMaterial.SetFloat ("_DissolveAmount", d);

				yield return frm;
			}

			yield return frm;

			if(Pickable != null)
			{
				Pickable.IsLocked = false;
			}

			Destroy(gameObject);
		}

	}
}
