// Stand-in for UnityEngine's Renderer: what would be drawn (nothing draws here); bounds is the world
// box of the local box that a sprite, text or mask measures.
namespace UnityEngine
{
	public class Renderer : Behaviour
	{
		/// <summary>The box in the object's own space.</summary>
		protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);

		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds;
				Vector3 scale = transform.lossyScale, size = Vector3.Scale(local.size, scale);
				return new Bounds(transform.position + Vector3.Scale(local.center, scale), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}
	}
}
