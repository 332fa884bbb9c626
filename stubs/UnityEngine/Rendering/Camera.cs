// Stand-in for UnityEngine.Camera (Unity engine, not available here): its settings kept, Camera.main found by tag, and viewport and screen points put in the world by a real perspective projection.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float orthographicSize { get; set; } = 5f;
		public bool allowHDR { get; set; } = true;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		// The camera draws to the whole screen.
		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// The first enabled camera, on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Runtime.AllGameObjects())
				{
					if (!go.activeInHierarchy || !go.CompareTag("MainCamera"))
						continue;
					foreach (Camera c in go.GetComponents<Camera>())
					{
						if (c.enabled)
							return c;
					}
				}
				return null;
			}
		}

		// x and y from 0 to 1 across the view, z the distance in front of the camera along its forward axis.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		// x and y in pixels from the bottom left of the screen, z the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}
}
