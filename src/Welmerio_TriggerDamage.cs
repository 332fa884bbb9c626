/*
 * Deals 10 damage to the Player on entering or staying in this trigger, at most once every 3
 * seconds. hitted blocks further hits until unhit clears it.
 */
using Welmerio.Common;
using Welmerio.Player;
using UnityEngine;

public class Welmerio_TriggerDamage : MonoBehaviour
{
	private bool hitted;

	private bool hasPlayedVoSFX;

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && !hitted)
		{
			hitted = true;
			Welmerio_Damage welmerio_Damage = new Welmerio_Damage();
			welmerio_Damage.Damage = 10f;
			welmerio_Damage.Origin = base.transform;
			welmerio_Damage.DamageId = 0;
			Welmerio_PlayerControl.Instance.PDamage.ReceiveDamage(welmerio_Damage);
			Invoke("unhit", 3f);
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player" && !hitted)
		{
			hitted = true;
			Welmerio_Damage welmerio_Damage = new Welmerio_Damage();
			welmerio_Damage.Damage = 10f;
			welmerio_Damage.Origin = base.transform;
			welmerio_Damage.DamageId = 0;
			Welmerio_PlayerControl.Instance.PDamage.ReceiveDamage(welmerio_Damage);
			Invoke("unhit", 3f);
		}
	}

	/// <summary>
	/// The first time the cooldown ends, a voice event plays on the player; later cooldowns only
	/// clear hitted.
	/// </summary>
	private void unhit()
	{
		hitted = false;
		if (!hasPlayedVoSFX)
		{
			hasPlayedVoSFX = true;
			AkSoundEngine.PostEvent("play_vx_alex_wild_what", Welmerio_PlayerControl.Instance.gameObject);
		}
	}
}
