/*
 * Holds game-wide constants and player progress for the store and rewards, keeping persistent
 * values in Unity PlayerPrefs. Coin pack sizes feed both the product-ID list and the Products map,
 * which pairs each ID with a purchasing ProductType; each ID joins the ID template with a pack
 * size. The coin balance is seeded with a default on first read and raises a change event when
 * written. The last completed level is seeded the same way but raises no event. Reward timing and
 * counts live only in static fields, so their setters last until the process ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public static class GameGlobalSettings
{
	private static int currentCoinsValue;

	private static string[] coinsProductIds;

	private static bool isLoggerEnabled = true;

	private static int defaultCoinsValue = 30;

	private static string bannerID = "YOUR_ADMOB_BANNER_ID";

	private static string interstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";

	private static string coinsKeyName = "Coins";

	private static string coinsProductIdTemplate = "dare_to_escape.coins";

	/// <summary>
	/// Pack sizes in coins. Their order sets the order of CoinsPacksIDs and CoinsPacks, and each
	/// must be unique because Products adds every ID as a dictionary key.
	/// </summary>
	private static uint[] coinPacks = new uint[]
	{
		20u,
		60u,
		150u,
		400u,
		900u,
		2000u
	};

	private static float originalRatio = 1.7777778f;

	private static int singleHintCost = 10;

	/// <summary>
	/// Starts with an empty handler, so the coin setter can invoke it without a null check.
	/// </summary>
	public static event Action<int> coinsCountChanges = delegate(int value)
	{
	};

	private static uint lastCompletedLevel = 0u;

	private static string lastCompletedLevelKeyName = "LastCompletedLevel";
	public static Dictionary<string, ProductType> Products
	{
		get
		{
			// Rebuilt on every read. Every coin pack is consumable and the remove-ads ID is
			// non-consumable, which gives seven entries from the six packs.
			Dictionary<string, ProductType> dictionary = new Dictionary<string, ProductType>();
			foreach (string key in GameGlobalSettings.CoinsPacksIDs)
			{
				dictionary.Add(key, ProductType.Consumable);
			}
			dictionary.Add(GameGlobalSettings.removeAdsID, ProductType.NonConsumable);
			return dictionary;
		}
	}

	public static string CoinsProductIdTemplate
	{
		get
		{
			return GameGlobalSettings.coinsProductIdTemplate;
		}
	}

	public static string[] CoinsPacksIDs
	{
		get
		{
			List<string> list = new List<string>();
			foreach (uint pack in GameGlobalSettings.coinPacks)
			{
				// Plain concatenation, so pack size 60 becomes the template string followed
				// directly by 60, with no separator.
				list.Add(GameGlobalSettings.CoinsProductIdTemplate + pack);
			}
			return list.ToArray();
		}
	}

	public static string CoinsPack1ID
	{
		get
		{
			// PlayerPrefs returns an empty string when the key has never been set.
			return PlayerPrefs.GetString("CoinsPack1ID");
		}
		set
		{
			PlayerPrefs.SetString("CoinsPack1ID", value);
		}
	}

	public static string CoinsPack2ID
	{
		get
		{
			return PlayerPrefs.GetString("CoinsPack2ID");
		}
		set
		{
			PlayerPrefs.SetString("CoinsPack2ID", value);
		}
	}

	public static string CoinsPack3ID
	{
		get
		{
			return PlayerPrefs.GetString("CoinsPack3ID");
		}
		set
		{
			PlayerPrefs.SetString("CoinsPack3ID", value);
		}
	}

	public static string CoinsPack4ID
	{
		get
		{
			return PlayerPrefs.GetString("CoinsPack4ID");
		}
		set
		{
			PlayerPrefs.SetString("CoinsPack4ID", value);
		}
	}

	public static string CoinsPack5ID
	{
		get
		{
			return PlayerPrefs.GetString("CoinsPack5ID");
		}
		set
		{
			PlayerPrefs.SetString("CoinsPack5ID", value);
		}
	}

	public static string CoinsPack6ID
	{
		get
		{
			return PlayerPrefs.GetString("CoinsPack6ID");
		}
		set
		{
			PlayerPrefs.SetString("CoinsPack6ID", value);
		}
	}

	public static int[] CoinsPacks
	{
		get
		{
			List<int> list = new List<int>();
			foreach (uint pack in GameGlobalSettings.coinPacks)
			{
				list.Add((int)pack);
			}
			return list.ToArray();
		}
	}

	public static uint CoinsPack1
	{
		get
		{
			// An unset key reads as 0. The casts round-trip uint through int: 3000000000 is stored
			// as -1294967296 and read back as 3000000000.
			return (uint)PlayerPrefs.GetInt("CoinsPack1");
		}
		set
		{
			PlayerPrefs.SetInt("CoinsPack1", (int)value);
		}
	}

	public static uint CoinsPack2
	{
		get
		{
			return (uint)PlayerPrefs.GetInt("CoinsPack2");
		}
		set
		{
			PlayerPrefs.SetInt("CoinsPack2", (int)value);
		}
	}

	public static uint CoinsPack3
	{
		get
		{
			return (uint)PlayerPrefs.GetInt("CoinsPack3");
		}
		set
		{
			PlayerPrefs.SetInt("CoinsPack3", (int)value);
		}
	}

	public static uint CoinsPack4
	{
		get
		{
			return (uint)PlayerPrefs.GetInt("CoinsPack4");
		}
		set
		{
			PlayerPrefs.SetInt("CoinsPack4", (int)value);
		}
	}

	public static uint CoinsPack5
	{
		get
		{
			return (uint)PlayerPrefs.GetInt("CoinsPack5");
		}
		set
		{
			PlayerPrefs.SetInt("CoinsPack5", (int)value);
		}
	}

	public static uint CoinsPack6
	{
		get
		{
			return (uint)PlayerPrefs.GetInt("CoinsPack6");
		}
		set
		{
			PlayerPrefs.SetInt("CoinsPack6", (int)value);
		}
	}

	private static string removeAdsID = "dare_to_escape.remove_ads";

	public static string RemoveAdsID
	{
		get
		{
			return GameGlobalSettings.removeAdsID;
		}
	}

	private static string bannerLinkAndroid = "market://details?id=com.meltevio.dare_to_escape_new";

	public static bool IsLoggerEnabled
	{
		get
		{
			string value = PlayerPrefs.GetString("IsLoggerEnabled");
			// Absent or empty means enabled. Any other stored text must parse as a boolean, as the
			// setter's True or False does.
			if (string.IsNullOrEmpty(value))
			{
				return true;
			}
			return Convert.ToBoolean(value);
		}
		set
		{
			PlayerPrefs.SetString("IsLoggerEnabled", value.ToString());
		}
	}

	public static float OriginalRatio
	{
		get
		{
			return GameGlobalSettings.originalRatio;
		}
	}

	public static int DefaultCoinsValue
	{
		get
		{
			return GameGlobalSettings.defaultCoinsValue;
		}
	}

	public static int SingleHintCost
	{
		get
		{
			return GameGlobalSettings.singleHintCost;
		}
	}

	public static string BannerID
	{
		get
		{
			return GameGlobalSettings.bannerID;
		}
	}

	public static string InterstitialID
	{
		get
		{
			return GameGlobalSettings.interstitialID;
		}
	}

	public static int CoinsCurrentValue
	{
		get
		{
			// The first read seeds the balance with the default of 30 coins, so a new player
			// starts from it.
			if (!PlayerPrefs.HasKey(GameGlobalSettings.coinsKeyName))
			{
				PlayerPrefs.SetInt(GameGlobalSettings.coinsKeyName, GameGlobalSettings.defaultCoinsValue);
			}
			return PlayerPrefs.GetInt(GameGlobalSettings.coinsKeyName);
		}
		set
		{
			PlayerPrefs.SetInt(GameGlobalSettings.coinsKeyName, value);
			// Subscribers receive the new balance after it is stored, so reads inside a handler
			// already see it.
			GameGlobalSettings.coinsCountChanges(value);
		}
	}

	public static uint LastCompletedLevel
	{
		get
		{
			// The first read writes 0, so the key exists from then on.
			if (!PlayerPrefs.HasKey(GameGlobalSettings.lastCompletedLevelKeyName))
			{
				PlayerPrefs.SetInt(GameGlobalSettings.lastCompletedLevelKeyName, 0);
				return 0u;
			}
			return (uint)PlayerPrefs.GetInt(GameGlobalSettings.lastCompletedLevelKeyName);
		}
		set
		{
			PlayerPrefs.SetInt(GameGlobalSettings.lastCompletedLevelKeyName, (int)value);
		}
	}

	private static uint coinsPerRewardVideo = 7u;

	private static float timeToNextReward = 90f;

	private static string rewardedVideoID = "YOUR_ADMOB_REWARDED_VIDEO_ID";

	public static uint CoinsPerRewardVideo
	{
		get
		{
			return GameGlobalSettings.coinsPerRewardVideo;
		}
		set
		{
			// Changes only the in-memory value, so the next run starts again from 7.
			GameGlobalSettings.coinsPerRewardVideo = value;
		}
	}

	public static float TimeToNextReward
	{
		get
		{
			return GameGlobalSettings.timeToNextReward;
		}
		set
		{
			GameGlobalSettings.timeToNextReward = value;
		}
	}

	public static string RewardedVideoID
	{
		get
		{
			return GameGlobalSettings.rewardedVideoID;
		}
		set
		{
			GameGlobalSettings.rewardedVideoID = value;
		}
	}
}
