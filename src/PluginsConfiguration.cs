/*
 * Defines the purchasable shop items and, for each, the store product ID on iOS and Android plus
 * the prompt title and description shown to the player. All tables are keyed by the ShopItems
 * enum.
 */
using System.Collections.Generic;
using UnityEngine;

public class PluginsConfiguration
{

	/// <summary>
	/// Its values key every table below; unknown store IDs map back to its first value, modeBaby.
	/// </summary>
	public enum ShopItems
	{
		modeBaby,
		modeFun,
		modeKids,
		removeAds,
		protection,
		unlockLevel,

		modeAll
	}

	public static readonly string googleIAPKey = string.Empty;
	/// <summary>
	/// These are read once when the dictionaries are built at type initialization, so later changes
	/// do not alter the stored iOS IDs.
	/// </summary>
	public static string prefixIAP = "ib_";
	/// <summary>
	/// iOS IDs carry the prefix, while the Android table below uses the bare names.
	/// </summary>
	public static readonly Dictionary<ShopItems, string> shopProductsIOS = new Dictionary<ShopItems, string>() {
		{ ShopItems.modeBaby, PluginsConfiguration.prefixIAP + "mode_baby" },
		{ ShopItems.modeFun, PluginsConfiguration.prefixIAP + "mode_fun" },
		{ ShopItems.modeKids, PluginsConfiguration.prefixIAP + "mode_kids" },
		{ ShopItems.modeAll, PluginsConfiguration.prefixIAP + "mode_all" },
		{ ShopItems.removeAds, PluginsConfiguration.prefixIAP + "removeAds"},
		{ ShopItems.protection, PluginsConfiguration.prefixIAP + "protection" },
		{ ShopItems.unlockLevel, PluginsConfiguration.prefixIAP + "unlock_level" }
	};


	/// <summary>
	/// These are the confirmation prompts for each item.
	/// </summary>
	public static readonly Dictionary<ShopItems, string> shopProductsTitle = new Dictionary<ShopItems, string>(){
		{ ShopItems.modeBaby, "Do you want unlock Invisible Mode" },
		{ ShopItems.modeFun, "Do you want unlock Fun Mode" },
		{ ShopItems.modeKids, "Do you want unlock Kid Mode" },
		{ ShopItems.modeAll, "Do you want unlock Ultimate Mode" },
		{ ShopItems.removeAds, "Do you want remove ads" },
		{ ShopItems.protection, "Do you want get protection" },
		{ ShopItems.unlockLevel, "Do you want Unlock all levels" }
	};

	/// <summary>
	/// These are the descriptions shown with each item.
	/// </summary>
	public static readonly Dictionary<ShopItems, string> shopProductsDescription = new Dictionary<ShopItems, string>(){
		{ ShopItems.modeBaby, "Crash all you want! In this game mode, you are invincible! Plus, you get all ADS removed!" },
		{ ShopItems.modeFun, "Get more time, plus 15 crash and game over protections! Plus, you get all ADS removed."},
		{ ShopItems.modeKids, "Get 20 Crash Protections and more time. Plus, you get all ADS removed!"},
		{ ShopItems.modeAll, "Unlock both INVINCIBLE and FUN game modes. Plus, you get all ADS removed!"},
		{ ShopItems.removeAds, "Remove ADS" },
		{ ShopItems.protection, "Get a pack of 5 crash protections, so you can drive a bit crazier and not worry about crashing!" },
		{ ShopItems.unlockLevel, "Unlock all levels and remove ADS!" }
	};

	/// <summary>
	/// ShopController reverse-searches this table to turn a purchased product ID back into a
	/// ShopItems value.
	/// </summary>
	public static readonly Dictionary<ShopItems, string> shopProductsAndroid = new Dictionary<ShopItems, string>() {
		{ ShopItems.modeBaby, "mode_baby" },
		{ ShopItems.modeFun, "mode_fun" },
		{ ShopItems.modeKids, "mode_kids" },
		{ ShopItems.modeAll, "mode_all" },
		{ ShopItems.removeAds, "removeAds"},
		{ ShopItems.protection, "protection" },
		{ ShopItems.unlockLevel, "unlock_level" }
	};
}
