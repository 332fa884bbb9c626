/*
 * Trigger volume for one location. When a collider tagged Player enters, it reports ObjectLocation
 * to Welmerio_SystemStates unless that is None and activates the optional SoundRoom. In the main
 * corridor it also shows the combat tip unless the profile already marks CombatTip0 as seen. On
 * exit it deactivates SoundRoom, and _entered pairs each enter with one exit.
 */
using Welmerio.IGUI;
using UnityEngine;

namespace Welmerio.System
{
	public class Welmerio_Localizator : MonoBehaviour
	{
		[Header("Scripts")]
		public Welmerio_SoundRoom SoundRoom;

		private Collider cll;
		private Transform m_transofmr;
		private bool _entered;

		public Welmerio_SystemStates.Location ObjectLocation;
		public bool DebugActive = true;

		private void OnTriggerEnter(Collider other)
		{
			if (other.tag == "Player" && !_entered)
			{
				_entered = true;

				if (ObjectLocation != Welmerio_SystemStates.Location.None)
				{
					Welmerio_SystemStates.Instance.SetLocation(ObjectLocation);
				}

				if (SoundRoom != null)
				{
					SoundRoom.Activate();
				}

				if (ObjectLocation == Welmerio_SystemStates.Location.House_MainCorridor && !Welmerio_ProfileManager.Instance.VisualizedGuide("CombatTip0"))
				{
					string guidetTxt = Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.CombatTip;
					Welmerio_HelperMessage.Instance.ShowTipText(guidetTxt, 15.0f);

					// Marking the guide after showing it makes VisualizedGuide return true next
					// time, so later entries skip the tip.
					Welmerio_ProfileManager.Instance.VisualizeGuide("CombatTip0");
				}
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.tag == "Player" && _entered)
			{
				_entered = false;

				if (SoundRoom != null)
				{
					SoundRoom.Deactivate();
				}
			}
		}
	}
}
