// Stand-in for UnityEngine.Light (Unity engine, not available here): a light's settings, kept as set; nothing is lit.
namespace UnityEngine
{
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightShadows shadows { get; set; } = LightShadows.None;
	}
}
