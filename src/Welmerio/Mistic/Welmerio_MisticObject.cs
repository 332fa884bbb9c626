/*
 * Base class for glyph-driven mystic elements. Start caches the transform and runs
 * CheckCollectedSymbol. After 0.4 s, that coroutine looks up the profile key made of GlyphId and
 * the Type name; if the key is found, the element is marked unlocked and optionally destroyed, and
 * it then calls BeforeInit and Init. Update holds off Loop until started and stops once unlocked.
 * It also drops power when the player stops using the amulet.
 */
using Welmerio.Player;
using Welmerio.System;
using System.Collections;
using UnityEngine;

namespace Welmerio.Mistic
{
	public abstract class Welmerio_MisticObject : MonoBehaviour
	{
		public int GlyphId;
		public Glyphs Type;
		public bool IsReceivingPower;
		public bool IsUnlocked;
		public bool UnlockEditor;
		public bool CheckProfileAtStart = true;
		public bool DestroyIfUnlocked = true;

		[Header("* Location condition *")]
		public Welmerio_SystemStates.Location PlayerLocatedAt;

		protected Transform _curTransform;
		bool started = false;

		/// <summary>
		/// One cached wait object serves the delayed start, avoiding a new allocation.
		/// </summary>
		WaitForSeconds wsc = new WaitForSeconds(0.4f);

		IEnumerator CheckCollectedSymbol()
		{
			yield return wsc;

			if (CheckProfileAtStart && GlyphId > -1)
			{
				if (Welmerio_ProfileManager.Instance != null && Welmerio_ProfileManager.Instance.CurrentProfile != null)
				{
					// The key concatenates the number and the enum name, e.g. GlyphId 3 with Type
					// Death gives "3Death"; UnlockElement writes the same key.
					if (Welmerio_ProfileManager.Instance.MistcElementLocked(GlyphId.ToString() + Type.ToString()))
					{
						GlyphId = -1;
						IsUnlocked = true;
						if (DestroyIfUnlocked)
						{
							Destroy(this.gameObject, 0.15f);
						}

						// On this path BeforeInit runs here and again after the yield, so
						// overrides must tolerate two calls.
						BeforeInit();
						yield return null;
					}
				}
			}

			BeforeInit();
			Init();
			started = true;
		}

		private void Start()
		{
			_curTransform = this.transform;
			StartCoroutine(CheckCollectedSymbol());
		}

		protected void Update()
		{
			if (IsUnlocked || !started)
			{
				return;
			}

			if (Welmerio_PlayerControl.Instance != null)
			{
				// Power is cut as soon as the amulet is no longer in use, even if nothing called
				// StopReceivingPower.
				if (IsReceivingPower && !IsUnlocked)
				{
					if (!Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet)
					{
						StopReceivingPower();
					}
				}
			}

			Loop();
			// UnlockEditor works as a one-shot inspector button: it is cleared before
			// UnlockElement so the unlock fires once.
			if (UnlockEditor)
			{
				UnlockEditor = false;
				UnlockElement();
			}
		}

		protected void LateUpdate()
		{
			LateLoop();
		}

		protected virtual void BeforeInit()
		{
		}

		public abstract void Init();

		public virtual void Loop()
		{
		}

		public virtual void LateLoop()
		{
		}

		public virtual void StartReceivingPower()
		{
			IsReceivingPower = true;
		}

		public virtual void StopReceivingPower()
		{
			IsReceivingPower = false;
		}

		public virtual void UnlockElement()
		{
			IsUnlocked = true;
			IsReceivingPower = false;

			if (Welmerio_PlayerControl.Instance != null)
			{
				Welmerio_PlayerControl.Instance.PComponents.PInput.VibrateForSeconds(1.0f, 1.0f, 0.3f);
				Welmerio_ProfileManager.Instance.UnlockMisticElement(GlyphId.ToString() + Type.ToString());
			}
		}

		protected void enableEmission(ref Material m)
		{
			m.EnableKeyword("_EMISSION");
		}

		protected void setEmissionColor(ref Material m, Color c, float time, float start, float duration, AnimationCurve curve, string shaderParam = "_EmissionColor")
		{
			// Samples the curve at the fraction of duration elapsed: time 0.5 over duration 2
			// gives pos 0.25, and start 1 times a curve value of 0.8 gives 0.8 before gamma
			// conversion.
			float pos = time / duration;
			float finalIntensity = start * curve.Evaluate(pos);
			Color final = c * Mathf.LinearToGammaSpace(finalIntensity);
			m.SetColor(shaderParam, final);
		}

		protected void setEmissionColor(ref Material m, Color c, float curveValue, AnimationCurve curve, string shaderParam = "_EmissionColor")
		{
			Color final = c * Mathf.LinearToGammaSpace(curveValue);
			m.SetColor(shaderParam, final);
		}

		protected bool doesPlayerLocationMatch()
		{
			if (Welmerio_SystemStates.Instance == null)
			{
				return false;
			}

			// None matches any location; with no system state present, nothing matches.
			if (PlayerLocatedAt == Welmerio_SystemStates.Location.None)
			{
				return true;
			}
			else if (PlayerLocatedAt != Welmerio_SystemStates.Instance.CurrentLocation)
			{
				return false;
			}

			return true;
		}
	}
}
