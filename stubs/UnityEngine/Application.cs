// Stand-in for UnityEngine's Application: Quit sets EngineLoop.QuitRequested, OpenURL logs the
// address (no browser here), platform names the desktop player it runs on.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
			: OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static void Quit() => EngineLoop.QuitRequested = true;

		public static void OpenURL(string url) => EngineLoop.Log("open url: " + url);
	}
}
