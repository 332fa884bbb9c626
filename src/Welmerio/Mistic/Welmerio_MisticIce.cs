/*
 * Manages an ice block that holds a pickable object. Breaking the ice plays its sounds, frees the
 * object and destroys the ice object, and then this component.
 */
using UnityEngine;
using Welmerio.Mistic;

namespace Welmerio.Mistic
{
	public class Welmerio_MisticIce : Welmerio_MisticObject
	{
		public GameObject Ice;
		public GameObject IceExplosion;
		public global::Welmerio.Interaction.Welmerio_PickableObject Object;

		public override void Init()
		{
			// Ice saved as unlocked frees the object and disappears with no sound.
			if(IsUnlocked)
			{
				unlockElements();
				Destroy(Ice);
			}
			else
			{
				Ice.SetActive(true);

				if(IceExplosion != null)
				{
					IceExplosion.SetActive(false);
				}

				AkSoundEngine.PostEvent("play_sx_env_ice_loop", gameObject);

			}
		}

		public override void UnlockElement()
		{
			base.UnlockElement();

			AkSoundEngine.PostEvent("stop_sx_env_ice_loop", gameObject);
			AkSoundEngine.PostEvent("play_sx_env_ice_break", gameObject);

			unlockElements();

			Destroy(Ice);

			Destroy(this);

		}

		void unlockElements()
		{
			if(Object != null)
			{
				Object.IsLocked = false;
			}
		}
	}
}
