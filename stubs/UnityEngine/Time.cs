// Stand-in for UnityEngine's Time: the game clock, advanced by EngineLoop.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static double timeAsDouble { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}
