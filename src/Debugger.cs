/*
 * Development checks: a failed assertion is logged, and the game goes on.
 */
using UnityEngine;

namespace PriveLio.Diagnostics
{
	public static class Debugger
	{
		public static void Assert(bool condition, string message)
		{
			if(!condition)
			{
				Debug.Log("assert failed: " + message);
			}
		}
	}
}
