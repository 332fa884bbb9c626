using UnityEngine;

namespace Welmerio.Common
{
	/// <summary>
	/// One hit, passed from the attacker to the receiver's damage method.
	/// </summary>
	public class Welmerio_Damage
	{
		/// <summary>
		/// Kinds of hit that DamageId can hold.
		/// </summary>
		public static class DamageType
		{
			/// <summary>
			/// The plain front hit, which the player's damage code plays as its front-hit animation.
			/// </summary>
			public const int Melee = 0;
		}

		public float Damage;
		public int DamageId;
		public Transform Origin;
		public int GlyphId;
	}
}
