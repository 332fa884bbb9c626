/*
 * Drives a plant-in-vase puzzle element. While unpowered, the vase emission pulses along
 * IntensityOvertime; while powered, it is held at a fixed strength. Unlocking grows the plant,
 * removes this component after 0.5 s and removes the GameObject after 0.1 s through waitDestroy.
 */
using System.Collections;
using Welmerio.Interaction;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.System;
using UnityEngine;

namespace Welmerio.Mistic.Welmerio
{
	public class Welmerio_MisticPlantOfLife : Welmerio_MisticObject
	{
		[Header("* Plant / Vase *")]
		public Animator PlantAnimator;
		public Material VaseMaterial;

		[Header("* Pickable Object *")]
		public Welmerio_PickableObject PickableObj;

		[Header("* Condition Door *")]
		public Welmerio_Door Door;

		[Header("* Emission Animation *")]
		public float Duration = 1.0f;

		public AnimationCurve IntensityOvertime = new AnimationCurve();
		public Color EmissionColor;
		private bool running = true;

		public Material ChainNodeMaterial;
		public Material ChainMiddleMaterial;

		private float startInt = 1.0f;
		private Color finalColor;
		private float time = 0.0f;

		public Welmerio_MisticPlantOfLife()
		{
		}

		public override void Init()
		{
			running = true;
			time = 0.0f;
		}

		public override void Loop()
		{
			if (!running)
			{
				return;
			}

			if (!doesPlayerLocationMatch())
			{
				return;
			}

			// A negative GlyphId or missing PickableObj leaves nothing to solve, so the plant
			// grows at once and clearing running makes this branch fire only once.
			if (GlyphId < 0 || PickableObj == null)
			{
				PlantAnimator.SetTrigger("Grow");
				Destroy(this, 0.5f);
				running = false;
				return;
			}

			if (!IsReceivingPower)
			{
				if (time < Duration)
				{
					time += Time.deltaTime;
					// time wraps to 0 once it passes Duration, so the pulse repeats; with Duration
					// 1, a time of 0.98 plus a 0.03 frame gives 1.01, which resets to 0.
					if (time > Duration)
					{
						time = 0.0f;
					}
				}

				if (time <= Duration)
				{
					setEmissionColor(ref VaseMaterial, EmissionColor, time, startInt, Duration, IntensityOvertime);
				}
			}
			else
			{
				Color current = VaseMaterial.GetColor("_EmissionColor");
				// Duration doubles as the held intensity: with Duration 1 the target is
				// EmissionColor times LinearToGammaSpace(1), which is the colour itself.
				finalColor = EmissionColor * Mathf.LinearToGammaSpace(Duration);

				// Writes only when the material differs, so a steady powered state costs no
				// SetColor each frame.
				if (current != finalColor)
				{
					setEmissionColor(ref VaseMaterial, EmissionColor, Duration, IntensityOvertime);
				}
			}
		}

		public override void UnlockElement()
		{
			// Nothing happens while Door is locked, so the unlock call can arrive again later.
			if (!Door.IsLocked)
			{
				base.UnlockElement();
				AkSoundEngine.PostEvent("play_sx_env_puzzle_plant_dropbook", base.gameObject);
				PlantAnimator.SetTrigger("Grow");
				Destroy(this, 0.5f);
				running = false;

				StartCoroutine(waitDestroy());
			}
		}

		IEnumerator waitDestroy()
		{
			yield return new WaitForSeconds(0.1f);

			// An intensity of 0 scales the colour to zero, darkening the vase just before the
			// GameObject is destroyed.
			setEmissionColor(ref VaseMaterial, EmissionColor, 0, IntensityOvertime);
			Destroy(this.gameObject);
		}
	}
}
