// Stand-in for HOTween: a Vector3 property tweened along a path of points, straight or curved.
using System;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum PathType
	{
		Linear,
		Curved
	}
}

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3Path
	{
		readonly Vector3[] points;
		readonly PathType pathType;
		internal readonly EaseType? easeType;

		public PlugVector3Path(Vector3[] path, PathType pathType)
		{
			points = path;
			this.pathType = pathType;
		}

		public PlugVector3Path(Vector3[] path, EaseType easeType, PathType pathType) : this(path, pathType)
		{
			this.easeType = easeType;
		}

		// The point at progress t along the path from start through the given points, at an even
		// speed over the straight distances between points (Catmull-Rom curves when Curved).
		internal Vector3 Evaluate(Vector3 start, float t)
		{
			Vector3[] p = new Vector3[points.Length + 1];
			p[0] = start;
			Array.Copy(points, 0, p, 1, points.Length);
			float[] lengths = new float[p.Length - 1];
			float total = 0f;
			for(int i = 0; i < lengths.Length; i++)
			{
				Vector3 d = p[i + 1] - p[i];
				lengths[i] = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
				total += lengths[i];
			}
			if(total <= 0f)
			{
				return p[p.Length - 1];
			}
			float distance = t * total;
			int seg = 0;
			while(seg < lengths.Length - 1 && distance > lengths[seg])
			{
				distance -= lengths[seg];
				seg++;
			}
			float u = lengths[seg] > 0f ? distance / lengths[seg] : 1f;
			Vector3 a = p[seg], b = p[seg + 1];
			if(pathType == PathType.Linear)
			{
				return a + (b - a) * u;
			}
			Vector3 before = seg > 0 ? p[seg - 1] : a;
			Vector3 after = seg + 2 < p.Length ? p[seg + 2] : b;
			return (a * 2f + (b - before) * u + (before * 2f - a * 5f + b * 4f - after) * (u * u)
				+ (a * 3f - before - b * 3f + after) * (u * u * u)) * 0.5f;
		}
	}
}
