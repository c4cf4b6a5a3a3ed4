/*
 * What the app knows of its platform: its id, and whether this is the first run on the device.
 */
using UnityEngine;

namespace PriveLio.Context
{
	public static class BMPlatform
	{
		private const string FIRST_RUN_KEY = "FIRST_RUN";

		public static string appID = "com.example.wordgame";

		/// <summary>
		/// True in the run that records the first run, false ever after.
		/// </summary>
		public static bool isFirstRun { get; private set; }

		/// <summary>
		/// Called once at start.
		/// </summary>
		public static void Init()
		{
			isFirstRun = !PlayerPrefs.HasKey(FIRST_RUN_KEY);
			PlayerPrefs.SetInt(FIRST_RUN_KEY, 1);
			PlayerPrefs.Save();
		}
	}
}
