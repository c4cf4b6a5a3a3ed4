// Stand-in for 2D Toolkit's tk2dUIMask: a rectangle that hides what lies behind it; Build makes its
// mesh (its bounds) from size. Nothing draws.
using UnityEngine;

public class tk2dUIMask : Renderer
{
	public Vector2 size = new Vector2(1f, 1f);
	private Vector2 builtSize = new Vector2(1f, 1f);

	public void Build() => builtSize = size;

	protected override Bounds LocalBounds => new Bounds(Vector3.zero, new Vector3(builtSize.x, builtSize.y, 0f));
}
