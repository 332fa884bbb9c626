namespace Welmerio.System
{
	/// <summary>
	/// The amulet's glyphs. Profile lists and the glyph name table are indexed by these values, so
	/// they run from 0 without gaps; the first eight follow GARVALIX_BrainBlueFairy.GlyphsIds, and
	/// new glyphs go at the end.
	/// </summary>
	public enum Glyphs
	{
		Light,
		Life,
		Death,
		Gate,
		Blood,
		Sun,
		Moon,
		Darkness,
		Rebirth,
		Wind,
		Ancient,
		Eye
	}
}
