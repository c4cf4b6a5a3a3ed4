// Stand-in for UnityEngine's Debug: log lines go to the EngineLoop log (EngineLoop.TakeLog).
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => EngineLoop.Log(message?.ToString() ?? "Null");
	}
}
