// Plain stand-in for the phone's native layer (share sheet, app version, advertising id, support
// page return, feedback mail): there is no device here, so what it would hand to the phone, it logs.
using System;
using UnityEngine;

namespace PriveLio
{
	public static class NativeInterface
	{
		public static void ShowShare(string caption, string message, Texture2D texture, Action<bool> onClose)
		{
			UnityEngine.Debug.Log(string.Format("share: {0} | {1} | picture {2}x{3}", caption, message.Replace("\n", " "), texture.width, texture.height));
			onClose?.Invoke(false);
		}

		public static string GetBundleVersion()
		{
			return typeof(NativeInterface).Assembly.GetName().Version.ToString();
		}
	}

	public static class Profile
	{
		// No device, so no advertising id: the all-zero id a phone gives when tracking is off.
		public static string ADID { get { return Guid.Empty.ToString(); } }
	}

	public static class Platform
	{
		public static void SetRecoverPoint(string point)
		{
			UnityEngine.Debug.Log("platform: recover point " + point);
		}
	}
}

namespace BMCommon
{
	public static class Share
	{
		public static void SendFeedback()
		{
			UnityEngine.Debug.Log("feedback: open the feedback mail");
		}
	}
}
