// Stand-ins for UnityEngine.Texture, Texture2D, MovieTexture and Sprite (Unity engine, not available here): blank placeholders; a movie keeps whether it plays, and nothing is shown.
namespace UnityEngine
{
	public class Texture : Object
	{
		protected Texture()
		{
		}
	}

	public sealed class Texture2D : Texture
	{
		Texture2D()
		{
		}
	}

	// A movie with no frames: it plays from Play until Stop and never ends by itself.
	public sealed class MovieTexture : Texture
	{
		MovieTexture()
		{
		}

		public bool loop { get; set; }

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public sealed class Sprite : Object
	{
		Sprite()
		{
		}
	}
}
