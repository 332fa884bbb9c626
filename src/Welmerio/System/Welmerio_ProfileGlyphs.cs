/*
 * Saved unlock state of one glyph, keyed by its Id.
 */
using System;

namespace Welmerio.System
{
	[Serializable]
	public class Welmerio_ProfileGlyphs
	{
		public int Id;
		public bool Unlocked;
	}
}
