// Plain stand-in for the app-store billing service: there is no store here, so nothing is ever
// paid. It knows the coin packs the store popup sells, answers every purchase unpaid and logs what
// it would send to the store.
using System;

namespace PriveLio
{
	public class Store
	{
		public class UncleBill
		{
			static readonly ShopItem[] items =
			{
				new ShopItem("coin_200", 200),
				new ShopItem("coin_500", 500),
				new ShopItem("coin_1200", 1200),
			};

			// Nothing is bought here, so the player never owns the ad-free upgrade.
			public static bool IsRich { get { return false; } }

			public static void OpenStore(object x = null)
			{
				UnityEngine.Debug.Log("store: open the store page");
			}

			public static ShopItem GetShopItemByID(string id)
			{
				return Array.Find(items, item => item.id == id);
			}
		}
	}

	public class ShopItem
	{
		public class Reward
		{
			public int count;
		}

		public string id;
		public Reward[] rewards;

		public ShopItem(string id, int coins)
		{
			this.id = id;
			rewards = new Reward[] { new Reward { count = coins } };
		}
	}

	public static class StoreService
	{
		// Unpaid here. Only the tests set it, to follow the path of a paid purchase.
		public static bool Paid;

		public static void ProcessBuyItem(ShopItem item, Action<bool> callback)
		{
			UnityEngine.Debug.Log(string.Format("billing: buy {0}: {1}", item.id, Paid ? "paid" : "not paid"));
			if (Paid)
			{
				foreach (ShopItem.Reward reward in item.rewards)
				{
					Wallet.Gain("coin", reward.count, "Store");
				}
			}
			callback(Paid);
		}
	}
}
