/*
 * Attribute that tags a field or property with an optional title and a color. The title-only
 * constructor sets the color to White.
 */
using System;

namespace GARVALIX {
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class StateAttribute : Attribute {
		public readonly string Title;
		public readonly StateColor Color;
		public enum StateColor : int {
			Red = 0,
			Green = 1,
			White = 2,
			Black = 3,
			Blue = 4,
			Yellow = 5
		}

		public StateAttribute(StateColor c, string title = "") {
			Title = title;
			Color = c;
		}
		public StateAttribute(string title = "") {
			Title = title;
			Color = StateColor.White;
		}
	}
}
