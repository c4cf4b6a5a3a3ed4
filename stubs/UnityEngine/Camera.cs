// Stand-in for UnityEngine's Camera and Screen: one fixed portrait screen of 720 x 1280 pixels seen by
// orthographic cameras of size 10. Camera.main ("Main Camera", also carrying a tk2dCamera) is made on
// first use.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 720;
		public static int height => 1280;
	}

	public class Camera : Behaviour
	{
		private static Camera mainCamera;

		public static Camera main
		{
			get
			{
				if (mainCamera == null)
				{
					var go = new GameObject("Main Camera");
					mainCamera = go.AddComponent<Camera>();
					go.AddComponent<tk2dCamera>();
				}
				return mainCamera;
			}
		}

		public float orthographicSize { get; set; } = 10f;
		public float aspect => (float)Screen.width / Screen.height;

		private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

		/// <summary>Pixel position to world position; z is kept.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel, eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);
		}

		/// <summary>World position to pixel position; z is kept.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f, (position.y - eye.y) / UnitsPerPixel + Screen.height / 2f, position.z);
		}
	}
}
