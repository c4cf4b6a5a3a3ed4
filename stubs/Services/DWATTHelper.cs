// Plain stand-in for the analytics service: there is none here, so each event it would send, it
// logs as one line.
public static class DWATTHelper
{
	public static void logEvent(string key, params object[] values)
	{
		UnityEngine.Debug.Log("analytics: " + key + " " + string.Join(", ", values));
	}
}
