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
}
