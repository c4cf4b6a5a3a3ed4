/*
 * The player's items (coins), kept in PlayerPrefs. A new player starts with 100 coins.
 */
using UnityEngine;

namespace PriveLio
{
	/// <summary>
	/// Keeps each item's count in PlayerPrefs under "WALLET_" plus the item name. Gain and Use add
	/// to or subtract from the current count, and Set logs the change and saves at once.
	/// </summary>
	public static class Wallet
	{
		private const string KEY = "WALLET_";
		private const int START_COINS = 100;

		public static int GetItemCount(string item)
		{
			// An item never stored reads as 0, except "coin", which reads as 100 until its first
			// Set.
			return PlayerPrefs.GetInt(KEY + item, item == "coin" ? START_COINS : 0);
		}

		public static void Gain(string item, int count, string where)
		{
			Set(item, GetItemCount(item) + count, where);
		}

		public static void Use(string item, int count, string where)
		{
			Set(item, GetItemCount(item) - count, where);
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		private static void Set(string item, int count, string where)
		{
			Debug.Log(string.Format("wallet: {0} {1} -> {2} ({3})", item, GetItemCount(item), count, where));
			PlayerPrefs.SetInt(KEY + item, count);
			Save();
		}
	}
}
