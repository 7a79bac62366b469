/*
 * Runs in-app purchases. Awake initialises the IAP plugin, and Start requests product data for
 * every iOS and Android ID. Completion stores the products and applies Android items already in
 * the purchased state. Restored purchases and direct calls go through ConsumeProduct, which maps a
 * store ID to a ShopItems value and applies its unlock to GameManager and the GUI.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ShopController : SingletonBehaviour<ShopController>
{
	private List<IAPProduct> shopProducts;

    /// <summary>
    /// Level to unlock, set by callers before buying unlockLevel; −1 means none, and it is reset
    /// after use.
    /// </summary>
    public int levelToUnlock = -1;

	void Awake()
	{
		IAP.init(PluginsConfiguration.googleIAPKey);
	}

	void Start()
	{
		IAP.requestProductData (
            PluginsConfiguration.shopProductsIOS.Values.ToArray(),
            PluginsConfiguration.shopProductsAndroid.Values.ToArray(),
            RequestProductDataCompleted);
	}

	void RequestProductDataCompleted (List<IAPProduct> products)
	{
		shopProducts = products;

		// Each Android purchase in the purchased state is applied again, so unlocks are restored
		// on every launch.
		if(IAP.androidPurchasedItems.Count>0)
		{
			foreach(GooglePurchase purchasedItem in IAP.androidPurchasedItems)
			{
				if(purchasedItem.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
					ConsumeProduct(purchasedItem.productId);
			}
		}
	}

	public void RestorePurchases()
	{
		IAP.restoreCompletedTransactions (RestorePurchasesCompleted);
	}

	private void RestorePurchasesCompleted(string productId)
	{
		ConsumeProduct(productId);
	}

	public void ConsumeProduct(string productId)
	{
		// This searches the Android table by value. An unknown ID yields default(ShopItems), which
		// is modeBaby.
		ConsumeProduct(PluginsConfiguration.shopProductsAndroid.Where(item => item.Value == productId).Select(pair => pair.Key).FirstOrDefault());
	}

	public void ConsumeProduct(PluginsConfiguration.ShopItems shopItem) 
	{
		switch (shopItem) {
			case PluginsConfiguration.ShopItems.modeBaby:
			{
				SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.baby);
				break;
			}
			case PluginsConfiguration.ShopItems.modeFun:
			{
                SingletonBehaviour<GameManager>.instance.removeAds = true;
				SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.fun);
				break;
			}
			case PluginsConfiguration.ShopItems.modeKids:
			{
                SingletonBehaviour<GameManager>.instance.removeAds = true;
				SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.kids);
				break;
			}
			// The all-modes pack also removes ads and unlocks every level.
			case PluginsConfiguration.ShopItems.modeAll:
			{
                SingletonBehaviour<GameManager>.instance.removeAds = true;
                SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.baby);
                SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.kids);
                SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.fun);
                SingletonBehaviour<GameManager>.instance.UnlockAllLevels();
				break;
			}
			case PluginsConfiguration.ShopItems.removeAds:
			{
				SingletonBehaviour<GameManager>.instance.removeAds = true;
				break;
			}
			case PluginsConfiguration.ShopItems.protection:
			{
                SingletonBehaviour<GameManager>.instance.crashProtectionBought = true;
                // Bought during play, protection closes the purchase dialog and reopens the
                // continue prompt.
                if (SingletonBehaviour<GameManager>.instance.inGame)
                {
                    SingletonBehaviour<GUIController>.instance.CloseBuyProtections();
                    SingletonBehaviour<GUIController>.instance.ShowContinue();
                }
                break;
			}
            case PluginsConfiguration.ShopItems.unlockLevel: {
				UnlockLevel();
				break;
			}
		}
	}

    void UnlockLevel() {
        // Nothing happens unless a level was chosen first; the choice is cleared after unlocking.
        if (levelToUnlock != -1) {
            SingletonBehaviour<GameManager>.instance.UnlockLevel(levelToUnlock);
            SingletonBehaviour<GUIController>.instance.CloseUnlockLevel();

            levelToUnlock = -1;
        }
    }
}
