// Stand-in for UnityEngine's Input: the pointer position and key presses, fed by the host (stub-only
// SetMousePosition and PressKey).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape }

	public static class Input
	{
		private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static void SetMousePosition(Vector3 position) => mousePosition = position;

		/// <summary>Makes GetKeyDown(key) true during the next frame only.</summary>
		public static void PressKey(KeyCode key) => pressed.Add(key);

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		internal static void BeginFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
		internal static void EndFrame() => down.Clear();
		internal static void Clear() { pressed.Clear(); down.Clear(); mousePosition = Vector3.zero; }
	}
}
