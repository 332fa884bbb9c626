/*
 * Acts as the moon target of the final sequence. Its Type follows the glyph selected in Aura, and
 * its light ramps toward ActiveIntensity while powered and back toward NormalIntensity otherwise.
 * UnlockElement fires the beam, records the glyph through LockGlyph instead of the base unlock,
 * and schedules follow-ups with Invoke. A Death glyph plays a scene shot, and a Rebirth glyph
 * fades exposure into the final cutscene. disableMoonAttack clears IsUnlocked after 9 s, so the
 * moon can be struck again.
 */
using Welmerio.System;
using Welmerio.Player;
using Welmerio.SceneShots;
using Welmerio.Scene;
using UnityEngine;

namespace Welmerio.Mistic
{
	public class Welmerio_MisticMoon : Welmerio_MisticObject
	{
		public Welmerio_GlyphAura Aura;
		public Welmerio_SceneShot Shot;
		public GameObject MoonBeam;
		public GameObject MoonDeathAttack;
		public Light MoonLight;
		public Material MoonAuraMat;
		public float NormalIntensity = 10.0f;
		public float ActiveIntensity = 28.0f;

		private float auraIntensity = 0;

		public Welmerio_MisticMoon()
		{
		}

		public override void Init()
		{
			Welmerio_PlayerCamera.Instance.RestoreExposure();
			MoonLight.intensity = NormalIntensity;
			MoonAuraMat.SetFloat("_highlightEdgeThreshold", auraIntensity);
		}

		public override void Loop()
		{
			if (IsUnlocked)
			{
				return;
			}

			if (Aura != null)
			{
				// Type is synced before the power check so that UnlockElement branches on the
				// glyph currently chosen in the aura.
				if (this.Type != Aura.GetSelectedGlyph())
				{
					this.Type = Aura.GetSelectedGlyph();
				}
			}

			if (IsReceivingPower)
			{
				if (MoonLight.intensity < ActiveIntensity)
				{
					// Rises 10 units per second: from 10 to 28 takes about 1.8 s, and the last
					// step may pass ActiveIntensity slightly.
					MoonLight.intensity += 10.0f * Time.deltaTime;
				}
			}
			else if (MoonLight.intensity > NormalIntensity)
			{
				MoonLight.intensity -= 10.0f * Time.deltaTime;
			}
		}

		public override void StartReceivingPower()
		{
			base.StartReceivingPower();
		}

		public override void StopReceivingPower()
		{
			base.StopReceivingPower();
		}

		public override void UnlockElement()
		{
			if (IsUnlocked)
			{
				return;
			}

			// auraIntensity is never reset, so the edge threshold grows by 1 with each strike: 1
			// after the first, 2 after the second.
			this.auraIntensity += 1;
			MoonAuraMat.SetFloat("_highlightEdgeThreshold", auraIntensity);

			MoonLight.intensity = ActiveIntensity;
			IsUnlocked = true;

			MoonBeam.SetActive(true);

			if (Type == Glyphs.Death)
			{
				// Invoke finds methods by their string names, so renaming playShot,
				// finishGamePlay, disableMoonAttack, moonLoopSfx or disableAmuletVFX silently
				// stops these calls.
				Invoke("playShot", 2.5f);
			}
			
			if (Type == Glyphs.Rebirth)
			{
				Invoke("finishGamePlay", 1.0f);
			}

			Welmerio_ProfileManager.Instance.LockGlyph(Type);
			Welmerio_PlayerControl.Instance.PAmulet.ForwardGlyph();
			Aura.HideGlyph();

			AkSoundEngine.PostEvent("stop_sx_env_finalbattle_energyball", this.gameObject);
			AkSoundEngine.PostEvent("play_sx_env_finalbattle_energyball_hit", this.gameObject);

			// Rebirth ends the game, so it neither presents a new glyph nor restarts the
			// energy-ball loop sound.
			if (Type != Glyphs.Rebirth)
			{
				Aura.PresentGlyph();
			}

			Welmerio_PlayerControl.Instance.PStates.IsInsideGlyphAura = false;
			// Re-arms the moon after 9 s by clearing IsUnlocked and hiding the beam, letting Loop
			// run again.
			Invoke("disableMoonAttack", 9.0f);

			if (Type != Glyphs.Rebirth)
			{
				Invoke("moonLoopSfx", 2.0f);
			}
			Invoke("disableAmuletVFX", 1.0f);
		}

		void disableAmuletVFX()
		{
			for (int i = 0; i < Welmerio_PlayerControl.Instance.PAmulet.Glyphs.Length; i++)
			{
				if (Welmerio_PlayerControl.Instance.PAmulet.Glyphs[i].VFXTarget != null)
				{
					Welmerio_PlayerControl.Instance.PAmulet.Glyphs[i].VFXTarget.SetActive(false);
				}

				if (Welmerio_PlayerControl.Instance.PAmulet.Glyphs[i].VFXTargetExtra != null)
				{
					Welmerio_PlayerControl.Instance.PAmulet.Glyphs[i].VFXTargetExtra.SetActive(false);
				}
			}
		}

		void moonLoopSfx()
		{
			AkSoundEngine.PostEvent("play_sx_env_finalbattle_energyball", this.gameObject);
		}

		private void disableMoonAttack()
		{
			IsUnlocked = false;
			Welmerio_PlayerControl.Instance.PStates.IsInsideGlyphAura = false;
			MoonBeam.SetActive(false);
		}

		void playShot()
		{
			Shot.PlayShot();
		}

		void finishGamePlay()
		{
			Welmerio_SystemStates.Instance.SetCutsceneState();
			// LoadFinalCutscene is passed by name together with this component, so it must stay
			// public and keep that name.
			Welmerio_PlayerCamera.Instance.SetExposure(50, this, "LoadFinalCutscene");
			
			if (Welmerio_Achievements.Instance != null)
				Welmerio_Achievements.Instance.UnlockAchievement(Welmerio_Achievements.Achievement.SON_OF_MOON);
		}

		public void LoadFinalCutscene()
		{
			if (Welmerio_SceneLoader.Instance != null)
				Welmerio_SceneLoader.Instance.LoadScene(Welmerio_SystemStates.Scenes.I_FinalCutscene, null, null);
		}
	}
}
