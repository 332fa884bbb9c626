using UnityEngine;

namespace Welmerio.System
{
	/// <summary>
	/// Subterrain chase music: it starts when the first moonchild sees the player and stops when
	/// the last one loses him. Each moonchild tells its own changes of sight.
	/// </summary>
	public class Welmerio_MoonchildAudio : MonoBehaviour
	{
		public static Welmerio_MoonchildAudio Instance;

		/// <summary>
		/// Moonchildren that have the player in sight now.
		/// </summary>
		private int inSight;

		void Awake()
		{
			Instance = this;
		}

		void OnDestroy()
		{
			// Leaving the scene mid-chase must not leave the music playing.
			if (inSight > 0)
			{
				inSight = 0;
				AkSoundEngine.PostEvent("stop_mx_subterrain_amb_moonchild_aggro", this.gameObject);
			}
		}

		public void TargetInSight()
		{
			inSight++;

			if (inSight == 1)
			{
				AkSoundEngine.PostEvent("play_mx_subterrain_amb_moonchild_aggro", this.gameObject);
			}
		}

		/// <summary>
		/// A dying moonchild calls this whether it saw the player or not, so the count stops at
		/// zero.
		/// </summary>
		public void LostTarget()
		{
			if (inSight <= 0)
			{
				return;
			}

			inSight--;

			if (inSight == 0)
			{
				AkSoundEngine.PostEvent("stop_mx_subterrain_amb_moonchild_aggro", this.gameObject);
			}
		}
	}
}
