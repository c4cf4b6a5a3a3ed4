/*
 * Base of the pooled components. BMPool calls Release when an object is abandoned and Reset when
 * it is handed out again; subclasses override them to let go of and restore their own state.
 */
using UnityEngine;

public class BMRecycler : MonoBehaviour
{
	public virtual void Release()
	{
	}

	public virtual void Reset()
	{
	}

	/// <summary>
	/// Hides the object while it is out of cam's view, so a list's slide-out only moves what is
	/// seen; the pool shows it again on reuse.
	/// </summary>
	protected void HideOutOfView(Camera cam)
	{
		Bounds bnd = Scene.GetRenderBound(gameObject);
		Rect view = cam.GetComponent<tk2dCamera>().ScreenExtents;
		float bottom = cam.transform.position.y + view.y;
		gameObject.SetActive(bnd.center.y + bnd.extents.y > bottom && bnd.center.y - bnd.extents.y < bottom + view.height);
	}
}
