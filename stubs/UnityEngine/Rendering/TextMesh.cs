// Stand-in for UnityEngine.TextMesh (Unity engine, not available here): the text shown in the world, kept as set.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}
}
