// Plain stand-in for the ad network: there is none here, so no interstitial is ever ready and no
// banner takes room on the screen. What it would show, it logs.
namespace PriveLio.Context
{
	public class AdManager
	{
		public static bool IsPossibleToShowInterstitial(string id)
		{
			return false;
		}

		// Nothing is shown, so the ad closes at once.
		public static void ShowInterstitial(string id, System.Action<bool> onClose)
		{
			UnityEngine.Debug.Log("ads: interstitial " + id);
			onClose?.Invoke(false);
		}

		public static void Stop()
		{
			UnityEngine.Debug.Log("ads: stopped");
		}
	}
}

public static class AdManagerV3
{
	public static float GetBannerHeightInPixel()
	{
		return 0f;
	}
}
