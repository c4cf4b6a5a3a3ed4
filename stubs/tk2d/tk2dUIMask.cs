// Stand-in for 2D Toolkit's tk2dUIMask: a rectangle that hides what lies behind it; Build makes its
// mesh (its bounds) from size. Nothing draws.
using UnityEngine;

public class tk2dUIMask : Renderer
{
	public Vector2 size = Vector2.one;
	private Vector2 builtSize = Vector2.one;

	public void Build() => builtSize = size;

	protected override Bounds LocalBounds => new Bounds(Vector3.zero, new Vector3(builtSize.x, builtSize.y, 0f));
}
