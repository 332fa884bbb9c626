/*
 * Shows a localized tip once per profile when the Player enters this trigger during play, then
 * destroys itself. One second after Start, it also destroys itself if the profile already marks
 * TipTag as seen.
 */
using UnityEngine;
using Welmerio.System;
using Welmerio.Player;
using Welmerio.IGUI;

public class Welmerio_TipTrigger : MonoBehaviour {
	public string TipTag;

	private bool executed;

	public float Timer = 15;

	// Use this for initialization
	void Start () {
		Invoke("lazyStart", 1);
	}

	private void lazyStart()
	{
		checkIfSolved();
	}

	private void checkIfSolved()
	{
		var profileManager = Welmerio_ProfileManager.Instance;
		if (profileManager != null && profileManager.VisualizedGuide(TipTag)) {
			Destroy(gameObject, 0.1f);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (executed)
		{
			return;
		}
		if (col.tag == "Player" && Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing) {
			// SorryTip waits for ThebesDefeated, and DoomedTipTwo and DoomerTipThree wait for
			// SwanHeart to be collected. Until then, entering does nothing and the trigger stays
			// armed.
			if ((TipTag == "SorryTip" && !Welmerio.System.Welmerio_ProfileManager.Instance.CurrentProfile.ThebesDefeated)
				|| ((TipTag == "DoomedTipTwo" || TipTag == "DoomerTipThree") 
				&& !Welmerio.System.Welmerio_ProfileManager.Instance.CollectedObject(Welmerio.Interaction.Welmerio_Object.Id.SwanHeart))
				) {
				return;
			}
			executed = true;
			Welmerio_ProfileManager.Instance.VisualizeGuide(TipTag);
			// Reflection reads the Game_Tips field named exactly TipTag, so the tag must match a
			// field name there.
			var localization = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.GetType();
			var infotip = localization.GetField(TipTag);
			var tip = (string)infotip.GetValue(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips);
			Welmerio_HelperMessage.Instance.ShowTipText(tip, 15);
			Destroy(gameObject, 0.1f);
		}
	}
}
