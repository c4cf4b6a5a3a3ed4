/*
 * Screen and texture helpers.
 */
using UnityEngine;

namespace PriveLio
{
	public static class BMTool
	{
		/// <summary>
		/// The world length that a vertical run of pixels covers on the camera's screen.
		/// </summary>
		public static float ConvertPixelToWorldLength(Camera cam, float pixels)
		{
			return (cam.ScreenToWorldPoint(new Vector3(0f, pixels, 0f)) - cam.ScreenToWorldPoint(Vector3.zero)).y;
		}

		/// <summary>
		/// Makes every pixel opaque, as a shared picture needs.
		/// </summary>
		public static void ConvertToNonTransparent(Texture2D texture)
		{
			Color[] pixels = texture.GetPixels();
			for(int i = 0; i < pixels.Length; i++)
			{
				pixels[i].a = 1f;
			}
			texture.SetPixels(pixels);
			texture.Apply();
		}
	}
}
