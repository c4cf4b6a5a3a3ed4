// Stand-in for 2D Toolkit's camera add-on: the world rectangle that its Camera sees.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	/// <summary>The camera whose settings this one takes; none here.</summary>
	public tk2dCamera InheritConfig { get; set; }

	public Rect ScreenExtents
	{
		get
		{
			Camera cam = GetComponent<Camera>() ?? Camera.main;
			float height = 2f * cam.orthographicSize, width = height * cam.aspect;
			return new Rect(-width / 2f, -height / 2f, width, height);
		}
	}
}
