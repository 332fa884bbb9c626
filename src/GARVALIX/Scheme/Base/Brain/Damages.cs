/*
 * Serializable record pairing an id with two animation numbers and a duration that defaults to 2.
 */
using System;
using GARVALIX;
using UnityEngine;

namespace GARVALIX.Scheme.Base.Brain
{
	[Serializable]
	public class Damages
	{
		public GARVALIX_BrainBlueFairy.GlyphsIds Id;
		public int Animation;
		public int StunAnimation;
		public float Duration = 2.0f;
	}
}
