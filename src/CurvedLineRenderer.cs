/*
 * The line traced through the selected letter plates. Drawing it is the renderer's work: the line
 * keeps its points and its colour, white while the finger traces and, once the word is graded,
 * the result colour InputBoard shows too (right green, wrong red, extra blue, found already orange).
 */
using UnityEngine;
using System.Collections.Generic;

public class CurvedLineRenderer : MonoBehaviour
{
	#region Private Variable
	private List<Vector3> points = new List<Vector3>();
	private Color lineColor = Color.white;
	#endregion
	#region Public Function
	public void ResetPointsToLine()
	{
		points.Clear();
	}

	public void SetPointsToLine(List<Vector3> _points, Color _color)
	{
		points.Clear();
		points.AddRange(_points);
		lineColor = _color;
	}

	public void RightLine()			{ lineColor = new Color(0.23137255f, 0.6784314f, 0.039215688f, 1f); }
	public void MultiplyRight()		{ lineColor = new Color(0.98039216f, 0.59607846f, 0.007843138f, 1f); }
	public void WrongLine()			{ lineColor = new Color(0.9098039f, 0.16078432f, 0.16078432f, 1f); }
	public void ExtraLine()			{ lineColor = new Color(0.23921569f, 0.75686276f, 0.9490196f, 1f); }
	#endregion
}
