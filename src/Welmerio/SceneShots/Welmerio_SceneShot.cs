using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using Welmerio.System;
using Welmerio.IGUI;
using Welmerio.VoiceOver;

namespace Welmerio.SceneShots
{
	/// <summary>
	/// Base for every scene shot: PlayShot puts the game in the Cutscene state, plays ShotDirector
	/// and the voice lines in voiceOverData, and onFinish runs once when the director reaches its
	/// end. A shot the profile has already seen can be skipped.
	/// </summary>
	public class Welmerio_SceneShot : MonoBehaviour
	{
		/// <summary>
		/// Saved as ints in the profile's CutScenes, the list that Welmerio_CutScene also fills with
		/// its CutSceneId, so the shots start at 100 to keep clear of those ids.
		/// </summary>
		public enum Shots
		{
			None = 0,
			TellurianStart = 100,
			TellurianDeath = 101,
			XmasDinningRoom = 102,
			Final = 103
		}

		[Header("Shot")]
		public Shots Id;
		public PlayableDirector ShotDirector;

		protected Welmerio_SystemStates systemStates;
		protected Welmerio_WiseBankLoader wiseBankLoader;
		protected Welmerio_VoiceOverManager voiceOverManager;
		/// <summary>
		/// Set by a subclass before PlayShot; each line waits its Delay, plays, then waits its
		/// Length.
		/// </summary>
		protected Welmerio_VoiceOver.VoiceOver[] voiceOverData;

		private bool isPlaying;
		private Coroutine endRoutine;
		private Coroutine voiceOverRoutine;

		// -------------------------------------------------------------------
		// Unity's Methods
		// -------------------------------------------------------------------
		private void Start()
		{
			cacheSystems();
			this.onStart();
		}

		// -------------------------------------------------------------------
		// Public's Methods
		// -------------------------------------------------------------------
		/// <summary>
		/// A second call while the shot plays changes nothing here.
		/// </summary>
		public virtual void PlayShot()
		{
			if (isPlaying)
				return;

			isPlaying = true;
			cacheSystems();

			systemStates.SetCutsceneState();
			ShotDirector.Play();
			endRoutine = StartCoroutine(waitShotEnd());

			if (voiceOverData != null && voiceOverData.Length > 0)
				voiceOverRoutine = StartCoroutine(playVoiceOver(voiceOverData));

			// Only a shot seen before offers the skip. The prompt keeps its callback after it hides
			// at 4 s, so accept or cancel skips until the shot ends.
			Welmerio_ProfileManager pm = Welmerio_ProfileManager.Instance;
			if (Id != Shots.None && pm != null && pm.VisualizedShot(Id) && Welmerio_YesOrNoPrompt.Instance != null)
				Welmerio_YesOrNoPrompt.Instance.ShowSkipOnly(this.gameObject, "SkipShot");
		}

		/// <summary>
		/// Called by name from the skip prompt, with or without an argument.
		/// </summary>
		public void SkipShot()
		{
			if (!isPlaying)
				return;

			Welmerio_ProfileManager pm = Welmerio_ProfileManager.Instance;
			if (pm != null && pm.CurrentProfile != null)
				pm.CurrentProfile.SkippedCutscene = true;

			// Jumps to the last frame, where the shot leaves everything.
			ShotDirector.time = ShotDirector.duration;

			if (Welmerio_HelperMessage.Instance != null)
				Welmerio_HelperMessage.Instance.KillSubtitle();

			finishShot(true);
		}

		// -------------------------------------------------------------------
		// Timeline events
		// -------------------------------------------------------------------
		public virtual void EventOne()
		{
		}

		public virtual void EventTwo()
		{
		}

		public virtual void SfxEventTwo()
		{
		}

		// -------------------------------------------------------------------
		// Protected's Methods
		// -------------------------------------------------------------------
		protected virtual void onStart()
		{
		}

		/// <summary>
		/// Records the shot as seen. Leaving the Cutscene state is the subclass's part.
		/// </summary>
		protected virtual void onFinish()
		{
			Welmerio_ProfileManager pm = Welmerio_ProfileManager.Instance;
			if (Id != Shots.None && pm != null && !pm.VisualizedShot(Id))
				pm.VisualizeShot(Id);
		}

		// -------------------------------------------------------------------
		// Private's Methods
		// -------------------------------------------------------------------
		private void cacheSystems()
		{
			if (systemStates == null)
				systemStates = Welmerio_SystemStates.Instance;
			if (wiseBankLoader == null)
				wiseBankLoader = Welmerio_WiseBankLoader.Instance;
			if (voiceOverManager == null)
				voiceOverManager = Welmerio_VoiceOverManager.Instance;
		}

		private void finishShot(bool skipped)
		{
			if (!isPlaying)
				return;

			isPlaying = false;

			// The end wait is the caller unless the shot was skipped.
			if (skipped && endRoutine != null)
				StopCoroutine(endRoutine);
			endRoutine = null;

			if (voiceOverRoutine != null)
			{
				StopCoroutine(voiceOverRoutine);
				voiceOverRoutine = null;
			}

			// A skip answers the prompt, which then hides itself; otherwise it still waits on
			// this shot and is taken down here.
			if (!skipped && Welmerio_YesOrNoPrompt.Instance != null && Welmerio_YesOrNoPrompt.Instance.GOCallback == this.gameObject)
				Welmerio_YesOrNoPrompt.Instance.HideQuestion();

			this.onFinish();
		}

		/// <summary>
		/// A director on Hold keeps playing on its last frame, so the end is read from its time;
		/// one on None stops by itself. The first wait keeps onFinish out of PlayShot's own call.
		/// </summary>
		private IEnumerator waitShotEnd()
		{
			yield return null;

			while (ShotDirector.state == PlayState.Playing && ShotDirector.time < ShotDirector.duration)
				yield return null;

			finishShot(false);
		}

		private IEnumerator playVoiceOver(Welmerio_VoiceOver.VoiceOver[] vod)
		{
			for (int i = 0; i < vod.Length; i++)
			{
				yield return new WaitForSeconds(vod[i].Delay);
				voiceOverManager.PlayVoiceOver(vod[i].Id, null, null, vod[i].Length);
				yield return new WaitForSeconds(vod[i].Length);
			}

			voiceOverRoutine = null;
		}
	}
}
