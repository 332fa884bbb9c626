/*
 * A trigger volume that posts a Wwise event when the player enters during the Playing state.
 * Events that are not random are recorded in the profile. One second after Start, a trigger whose
 * event is already recorded destroys itself, so the event does not play again. A random trigger
 * plays about half the time and re-arms ten seconds later. A trigger can also post its Stop event
 * after Timer seconds and then remove itself. getSource chooses which object the events are posted
 * on, and in the subterrain scene the first firing also shows a one-time gaze tip.
 */
using UnityEngine;
using Welmerio.Player;
using Welmerio.System;
using Welmerio.IGUI;

public class Welmerio_WwiseAudioTrigger : MonoBehaviour
{
    public enum SFXAudioSource
    {
        GameObject,
        Camera,
        Player
    }

	public SFXAudioSource Source = SFXAudioSource.Camera;
	/// <summary>
	/// One true and one false entry. Random.Range(0, 2) picks index 0 or 1, so each roll is a 50%
	/// chance.
	/// </summary>
	private bool[] random_play = new bool[] { true, false };
	public string Play;
	public string Stop;
	public float Timer;
	public bool RandomChance;
	/// <summary>
	/// Set on the first qualifying entry. Only releaseRandomChance clears it again.
	/// </summary>
	private bool executed;

	void Start ()
	{
		// The already-played check runs one second after Start, not at once.
		Invoke("lazyStart", 1f);
	}

	void OnDestroy ()
	{
		if (!string.IsNullOrEmpty(Stop)) {
			AkSoundEngine.PostEvent(Stop, getSource());
		}
	}

	void lazyStart ()
	{
		checkIfSolved();
	}

	void checkIfSolved ()
	{
		Welmerio_ProfileManager manager = Welmerio_ProfileManager.Instance;
		if (manager != null) {
			// A recorded event removes the trigger after 0.1 s, so it cannot fire again in this
			// scene.
			if (manager.HasMusicPlayed(Play)) {
				Destroy(this.gameObject, 0.1f);
			}
		}
	}

	public void ExternalPlay(float delay)
	{
		// Posts on this object itself, whatever Source is set to.
		Invoke("playDelayed", delay);
	}
	
	void playDelayed()
	{
		AkSoundEngine.PostEvent(Play, gameObject);
	}

	void playDelayedFromSource ()
	{
		AkSoundEngine.PostEvent(Play, getSource());
	}
	
	void OnTriggerEnter (Collider col)
	{		
		if (executed) {
			return;
		}
		// A failed roll returns before executed is set, so the next entry rolls again.
		if (RandomChance) {
			if (random_play[UnityEngine.Random.Range(0, random_play.Length)] == false) {
				return;
			}
		}
		
		if (col.tag == "Player") {
			if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing) {	
				// executed is set before the check below, so if that event is skipped once, this
				// trigger does not retry it.
				executed = true;
				if (Play == "play_vx_0000039680") {
					if (Welmerio_ProfileManager.Instance.CurrentProfile.ThebesDefeated == true) {
						return;
					}
				}
				if (Play != "play_vx_0000039680") {
					AkSoundEngine.PostEvent(Play, getSource());
					if (Play == "play_vx_alex_wild_question_location") {
						Welmerio_HelperMessage.Instance.ShowSubtitle(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.wild_question_location_01, 2.10f);
					}
				} else {
					// For that one event, the sound bank is loaded first and the event is posted
					// from getSource one second later.
					Welmerio_WiseBankLoader.Instance.Load(Welmerio_WiseBankLoader.Banks.vx_ingame_08);
					Invoke("playDelayedFromSource", 1f);
				}
				// The delayed stop is scheduled only when Timer is positive and Stop is set.
				// StopSFX also destroys the trigger.
				if (Timer > 0) {
					if (!string.IsNullOrEmpty(Stop)) {
						Invoke("StopSFX", Timer);
					}
				}
				// Only non-random triggers are saved as played. Random ones re-arm after ten
				// seconds instead.
				if (RandomChance != true) {
					Welmerio_ProfileManager manager = Welmerio_ProfileManager.Instance;
					if (manager != null) {
						manager.SaveMusicPlayed(Play);
					}
				}
				if (RandomChance == true) {
					Invoke("releaseRandomChance", 10f);
				}

				if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.G_Subterrain &&
				   !Welmerio_ProfileManager
                      .Instance
				      .VisualizedGuide("GazeTip")) {
					string st = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.GazeTip;
					Welmerio_HelperMessage.Instance.ShowTipText(st, 15f);
					// Marking the guide as seen right away means the tip appears once per profile.
					Welmerio_ProfileManager
                        .Instance
                        .VisualizeGuide("GazeTip");
				}
			}
		}
	}

	void StopSFX ()
	{		
		if (!string.IsNullOrEmpty(Stop)) {
			AkSoundEngine.PostEvent(Stop, getSource());
		}
		Destroy(this.gameObject, 0.1f);
	}

	void releaseRandomChance ()
	{
		executed = false;
	}

	GameObject getSource ()
	{
		GameObject source = this.gameObject;
		// The default is this object. Camera and Player both need Welmerio_PlayerControl.Instance
		// to exist.
		switch (Source) {
		case SFXAudioSource.GameObject:
			source = this.gameObject;
			break;
		case SFXAudioSource.Camera:
			source = Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject;
			break;
		case SFXAudioSource.Player:
			source = Welmerio_PlayerControl.Instance.gameObject;
			break;
		}
		return source;
	}
}
