/*
 * Holds one XML-serializable text entry: an attribute id, a title and a body.
 */
using System;
using System.Xml.Serialization;

namespace Welmerio.System
{
	[Serializable]
	public class Welmerio_Text
	{
		[XmlAttribute]
		public string Id = "0";

		public string Title;

		public string Text;
	}
}
