// Stand-in for the Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
// It answers unpaid: a purchase fails, the inventory holds no purchases. Only a test may set `paid`.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
}

public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
}

public static class GoogleIAB
{
	// Set only by a test's own call; nothing in the game, the player or a file sets it.
	public static bool paid;
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	public static void init(string publicKey)
	{
		Engine.Print("[billing] init: billing supported");
		GoogleIABManager.billingSupportedEvent?.Invoke();
	}

	public static void queryInventory(string[] skus)
	{
		if (!paid) owned.Clear();
		List<GoogleSkuInfo> info = new List<GoogleSkuInfo>();
		foreach (string s in skus) info.Add(new GoogleSkuInfo { productId = s });
		Engine.Print("[billing] inventory: " + owned.Count + " purchase(s)");
		GoogleIABManager.queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(owned), info);
	}

	public static void purchaseProduct(string sku)
	{
		if (!paid) {
			Engine.Print("[billing] purchase " + sku + ": failed (not paid)");
			GoogleIABManager.purchaseFailedEvent?.Invoke("not paid");
			return;
		}
		GooglePurchase p = new GooglePurchase { productId = sku };
		owned.Add(p);
		Engine.Print("[billing] purchase " + sku + ": succeeded");
		GoogleIABManager.purchaseSucceededEvent?.Invoke(p);
	}
}
