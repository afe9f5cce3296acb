// Stand-in for the store and billing plug-ins (Prime31's IAP combo and GoogleIAB): products come from the ids the game
// asks for, priced from the store listing; every purchase answers unpaid unless a test's own call lets the next one succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPProduct
{
	public string productId;
	public string title;
	public string price;
	public string description;
}

public class GooglePurchase
{
	public string productId;
	public string originalJson;
}

public static class IAP
{
	// The store's listing: product id to its price text, as the store console would hold it.
	public static readonly Dictionary<string, string> listing = new Dictionary<string, string>();
	public static readonly List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();
	static bool nextPurchasePaid;

	public static void init(string key) { }

	public static void requestProductData(string[] iosProductIds, string[] androidProductIds, Action<List<IAPProduct>> completion)
	{
		List<IAPProduct> products = new List<IAPProduct>();
		foreach (string id in androidProductIds)
		{
			string price;
			if (listing.TryGetValue(id, out price)) products.Add(new IAPProduct { productId = id, title = id, price = price, description = "" });
		}
		completion(products);
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completion) { Purchase(productId, completion, false); }
	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completion) { Purchase(productId, completion, true); }

	static void Purchase(string productId, Action<bool, string> completion, bool owned)
	{
		bool paid = nextPurchasePaid;
		nextPurchasePaid = false;
		if (!paid) { completion(false, "Payment declined"); return; }
		if (owned) androidPurchasedItems.Add(new GooglePurchase { productId = productId, originalJson = "{\"productId\":\"" + productId + "\"}" });
		completion(true, "");
	}

	// For tests only: the next purchase is paid.
	public static void PayNextPurchaseForTest() { nextPurchasePaid = true; }
}

public static class GoogleIAB
{
	public static void enableLogging(bool on) { }
}
