// Plain stand-in for the phone's local notifications: there is no device here, so what it would
// schedule or cancel, it logs.
public static class LocalPushNotification
{
	public static void RegisterDailyPush()
	{
		UnityEngine.Debug.Log("push: daily reminder registered");
	}

	public static void RemoveAllPush()
	{
		UnityEngine.Debug.Log("push: all reminders removed");
	}
}
