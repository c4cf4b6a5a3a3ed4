// Stand-in for 2D Toolkit's sprites: tk2dBaseSprite (colour, sprite name, scale, local bounds),
// tk2dSprite, and tk2dSlicedSprite sized by its dimensions. A sprite is 1 x 1 world units times its
// scale; a sliced sprite's dimensions count 20 to a unit. Nothing draws.
using UnityEngine;

public class tk2dBaseSprite : Renderer
{
	public Color color { get; set; } = Color.white;
	public string spriteName { get; set; }
	public Vector3 scale { get; set; } = Vector3.one;

	/// <summary>The unscaled size in world units.</summary>
	protected virtual Vector2 UnscaledSize => Vector2.one;

	/// <summary>The sprite's box in its own space, its scale included.</summary>
	public Bounds GetBounds()
	{
		Vector3 size = Vector3.Scale(UnscaledSize, scale);
		return new Bounds(Vector3.zero, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0f));
	}

	protected override Bounds LocalBounds => GetBounds();
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions { get; set; } = new Vector2(20f, 20f);

	protected override Vector2 UnscaledSize => dimensions / 20f;
}
