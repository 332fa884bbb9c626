/*
 * Controls one doll in a pointing-doll puzzle. While locked and unpowered, its emission pulses
 * along IntensityOvertime. When powered, it holds at the curve's midpoint. Unlocking makes it
 * point in Direction, plays that direction's music, and after 1 second tells the puzzle to show
 * the next doll before removing this component. If Thebes is not yet defeated, unlocking also
 * closes the portals, hides a locked death plant and disables a locked well's collider.
 */
using UnityEngine;
using System.Collections;

using Welmerio.Mistic;
using Welmerio.Puzzles;
using Welmerio.Scene;
using Welmerio.System;

namespace Welmerio.Mistic
{
	public class Welmerio_MisticDoll : Welmerio_MisticObject
	{
		public Animator DollAnimator;
		/// <summary>
		/// Sent to the animator as PointDirection. Only the values 1 to 4 have an activation sound.
		/// </summary>
		public int Direction;

		[Header("Puzzle")]
		public Welmerio_Puzzle_PointingDoll PuzzleObj;
		[Header("* Emission Animation *")]
		public Renderer DollRenderer;
		public float Duration = 1f;
		public Color EmissionColor;
		public Material EmissionMaterial;
		public AnimationCurve IntensityOvertime = new AnimationCurve();

		[Header("Portals")]
		public Welmerio_ScenePortal[] Portals;

		[Header("Death Plant")]
		public Welmerio_MisticDeathPlant DeathPlant;

		[Header("Well Blood")]
		public Welmerio_MisticBlood WellBlood;


		private Material _dollMaterial;
		private Color finalColor;
		private float time;
		/// <summary>
		/// Cleared by pointDirection, which stops Loop from touching the emission afterwards.
		/// </summary>
		private bool running = true;
		private float startInt = 1f;

		public override void Init()
		{
			// A per-doll copy of the material, so each doll's emission animates on its own.
			_dollMaterial = new Material(EmissionMaterial);

			enableEmission(ref _dollMaterial);

			DollRenderer.material = _dollMaterial;

			if(IsUnlocked)
			{
				// A doll saved as unlocked just points again, with no sound and no portal
				// lockdown, because sum stays false.
				pointDirection();
			}
			else
			{
				AkSoundEngine.PostEvent("play_sx_env_glyph_doll_aura", gameObject);
			}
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

			if(!IsReceivingPower && !IsUnlocked)
			{
				// Same wrapping clock as the chain: time past Duration resets to 0, so the pulse
				// repeats.
				if(time < Duration)
				{
					time += Time.deltaTime;
					if(time > Duration)
					{
						time = 0f;
					}
				}

				if(time <= Duration && _dollMaterial != null)
				{
					setEmissionColor(ref _dollMaterial, EmissionColor, time, startInt, Duration, IntensityOvertime);
				}
			}
			else
			{
				Color cr = EmissionMaterial.GetColor("_EmissionColor");
				finalColor = EmissionColor * Mathf.LinearToGammaSpace(Duration);
				if(cr != finalColor && _dollMaterial != null)
				{
					setEmissionColor(ref _dollMaterial, EmissionColor, IntensityOvertime.Evaluate(0.5f), IntensityOvertime);
				}
			}
		}

		public override void UnlockElement()
		{
			base.UnlockElement();

			pointDirection(true);

			if(Direction == 1)
			{
				AkSoundEngine.PostEvent("play_mx_universal_mannequin_activate_01", gameObject);
			}
			if(Direction == 2)
			{
				AkSoundEngine.PostEvent("play_mx_universal_mannequin_activate_02", gameObject);
			}
			if(Direction == 3)
			{
				AkSoundEngine.PostEvent("play_mx_universal_mannequin_activate_03", gameObject);
			}
			if(Direction == 4)
			{
				AkSoundEngine.PostEvent("play_mx_universal_mannequin_activate_final_04", gameObject);
			}

		}

		private void pointDirection(bool sum = false)
		{
			running = false;

			if(_dollMaterial != null)
			{
				setEmissionColor(ref _dollMaterial, EmissionColor, IntensityOvertime.Evaluate(0.5f), IntensityOvertime);
			}

			DollAnimator.SetInteger("PointDirection", Direction);
			DollAnimator.SetTrigger("Point");

			StartCoroutine(waitDestroy(sum));

			// sum is true only on a live unlock. It passes to ShowNextDoll and gates the lockdown
			// below.
			if(sum)
			{
			AkSoundEngine.PostEvent("play_sx_int_glyph_doll_points", gameObject);

				if(!Welmerio_ProfileManager.Instance.CurrentProfile.ThebesDefeated && Portals != null && Portals.Length > 0)
				{
					for (int i = 0; i < Portals.Length; i++)
					{
						Portals [i].CanLoadScene = false;
					}

					if (DeathPlant != null && !DeathPlant.IsUnlocked)
					{
						DeathPlant.gameObject.SetActive (false);
					}

					if (WellBlood != null && !WellBlood.IsUnlocked)
					{
						Collider c = WellBlood.gameObject.GetComponent<Collider> ();
						c.enabled = false;
					}
				}
			}
		}

		private IEnumerator waitDestroy(bool sum = false)
		{
			yield return new WaitForSeconds(1f);

			if (PuzzleObj != null)
			{
				PuzzleObj.ShowNextDoll (sum);
			}

			AkSoundEngine.PostEvent("stop_sx_env_glyph_doll_aura", this.gameObject);


			// Removes only this component after 1 second. The doll object and its animator stay in
			// the scene.
			Destroy(this, 1f);
		}
	}
}
