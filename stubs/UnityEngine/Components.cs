// Stand-ins for small UnityEngine components and assets the scripts hold: colliders (only switched on
// and off here), Animator (keeps its set triggers), ParticleSystem, and textures of a given size.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Behaviour { }

	public class BoxCollider : Collider { }

	public class ParticleSystem : Component { }

	public class Animator : Behaviour
	{
		private readonly HashSet<string> triggers = new HashSet<string>();

		public void SetTrigger(string name) => triggers.Add(name);
		public void ResetTrigger(string name) => triggers.Remove(name);
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>A picture of width x height pixels, all clear at first. SetPixels changes the readable
	/// copy; Apply would hand it to the graphics card, which is absent here, so it does nothing.</summary>
	public class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
		public void Apply() { }
	}
}
