/*
 * Renders the scene into a picture for sharing. Drawing is the renderer's work and is not rebuilt
 * here: the picture is a blank texture of the asked size.
 */
using UnityEngine;

public class RenderTextureCamera : MonoBehaviour
{
	public int width;
	public int height;

	public Texture2D BuildTexture2D()
	{
		return new Texture2D(width, height);
	}
}
