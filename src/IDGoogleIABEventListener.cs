using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Listens to the billing events. The full version (the one product the game sells) is set only by a
/// purchase of it, made now or found in the store's inventory.
/// </summary>
public class IDGoogleIABEventListener : TSingleton<IDGoogleIABEventListener>
{
	public static event Action noAdsPurchasedEvent;
	public static bool billingSupported;

	void Awake()
	{
		GoogleIABManager.billingSupportedEvent += EvBillingSupported;
		GoogleIABManager.queryInventorySucceededEvent += EvQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent += EvPurchased;
		GoogleIABManager.purchaseFailedEvent += EvPurchaseFailed;
	}

	void OnDestroy()
	{
		GoogleIABManager.billingSupportedEvent -= EvBillingSupported;
		GoogleIABManager.queryInventorySucceededEvent -= EvQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent -= EvPurchased;
		GoogleIABManager.purchaseFailedEvent -= EvPurchaseFailed;
	}

	void EvBillingSupported()
	{
		billingSupported = true;
		restorePurchases();
	}

	/// <summary>
	/// Asks the store for the purchases; false when billing is not supported.
	/// </summary>
	public bool restorePurchases()
	{
		if (!billingSupported)
			return false;
		GoogleIAB.queryInventory(new string[0]);
		return true;
	}

	void EvQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		foreach (GooglePurchase p in purchases)
			EvPurchased(p);
	}

	void EvPurchased(GooglePurchase purchase)
	{
		if (!GameSettings.fullVersion)
		{
			GameSettings.fullVersion = true;
			Debug.Log("Full version purchased");
			if (noAdsPurchasedEvent != null)
				noAdsPurchasedEvent();
		}
	}

	void EvPurchaseFailed(string error)
	{
		Debug.Log("Purchase failed: " + error);
	}
}
