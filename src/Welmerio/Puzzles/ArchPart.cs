using UnityEngine;
using Welmerio.System;

namespace Welmerio.Puzzles
{
	/// <summary>
	/// One glyph piece of the arch: the glyph it stands for and the renderer lit when the profile
	/// has that glyph.
	/// </summary>
	[global::System.Serializable]
	public class ArchPart
	{
		public Glyphs Glyph;
		public Renderer RenderOBj;
	}
}
