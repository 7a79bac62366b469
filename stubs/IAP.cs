// Stand-in for the in-app billing plug-in and its store. The store answers unpaid; only a test's own call sets paid.
using System;
using System.Collections.Generic;
using System.Linq;

public class IAPProduct
{
    public string productId;
}

public class GooglePurchase
{
    public enum GooglePurchaseState { Purchased, Canceled, Refunded }
    public string productId;
    public GooglePurchaseState purchaseState;
}

public static class IAP
{
    public static bool paid;
    public static readonly List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

    public static void init(string key) { }

    public static void requestProductData(string[] iosProductIdentifiers, string[] androidProductIdentifiers, Action<List<IAPProduct>> completionHandler) =>
        completionHandler(androidProductIdentifiers.Select(id => new IAPProduct { productId = id }).ToList());

    public static void restoreCompletedTransactions(Action<string> completionHandler)
    {
        foreach (GooglePurchase purchase in androidPurchasedItems.Where(p => p.purchaseState == GooglePurchase.GooglePurchaseState.Purchased).ToList())
            completionHandler(purchase.productId);
    }

    /// <summary>
    /// Answers at once with the static paid flag and never contacts a store; the real plug-in
    /// reports only after the store's purchase flow.
    /// </summary>
    public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) =>
        completionHandler(paid, productId);

    // A paid non-consumable stays among the store's purchases.
    public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        if (paid)
            androidPurchasedItems.Add(new GooglePurchase { productId = productId, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
        completionHandler(paid, productId);
    }
}
