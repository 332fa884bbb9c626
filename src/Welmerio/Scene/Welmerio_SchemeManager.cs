namespace Welmerio.Scene
{
	public static class Welmerio_SchemeManager
	{
		/// <summary>
		/// Values of Welmerio_SaveGame.SavePoint. 0, the default, is the first save point of a
		/// scene; in G_Subterrain that one puts the player at the house basement entrance.
		/// </summary>
		public static class SavePonts
		{
			public const int SaveMainTemple = 1;
		}
	}
}
