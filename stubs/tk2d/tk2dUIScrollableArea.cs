// Stand-in for 2D Toolkit's scrollable area: the scroll position (0..1) over content of a given length
// seen through a visible length of 16 units. Nothing scrolls by touch here.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	private float scrollValue;

	public float Value { get => scrollValue; set => scrollValue = Mathf.Clamp01(value); }
	public float ContentLength { get; set; }
	public float VisibleAreaLength { get; set; } = 16f;
}
