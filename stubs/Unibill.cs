// Stand-in for the Unibill billing plug-in. It answers unpaid: the biller gets ready with the game's
// two packs, purchases fail, restores find nothing bought, and purchase counts are 0 unless a test sets them.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState
{
	SUCCESS,
	CRITICAL_ERROR = 2
}

public enum UnibillError
{
	AMAZON_SKU_UNAVAILABLE,
	BILLER_NOT_READY_OSX,
	WINDOWSSTORE_CANT_RESET_LOCAL_DATA
}

public class PurchasableItem
{
	public string Id;
	public string localizedPriceString = string.Empty;

	public PurchasableItem(string id)
	{
		Id = id;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem;
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	public static bool Initialised { get; private set; }
	public static PurchasableItem[] AllNonConsumablePurchasableItems { get; private set; }
	public static UnibillError[] Errors = new UnibillError[0];
	static Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

	public static void Initialise(object unused)
	{
		AllNonConsumablePurchasableItems = new PurchasableItem[] { new PurchasableItem("pack1"), new PurchasableItem("pack2") };
		Initialised = true;
		if (onBillerReady != null)
			onBillerReady(UnibillState.SUCCESS);
	}

	public static void initiatePurchase(string id, string developerPayload)
	{
		Debug.Log("Store: purchase of " + id + " refused (stand-in store answers unpaid)");
		if (onPurchaseFailed != null)
			onPurchaseFailed(Array.Find(AllNonConsumablePurchasableItems ?? new PurchasableItem[0], p => p.Id == id) ?? new PurchasableItem(id));
	}

	// a restore replays a purchase event for each item bought (none, unless a test set a count)
	public static void restoreTransactions()
	{
		foreach (PurchasableItem item in AllNonConsumablePurchasableItems ?? new PurchasableItem[0])
			if (GetPurchaseCount(item) > 0 && onPurchaseCompleteEvent != null)
				onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item });
		if (onTransactionsRestored != null)
			onTransactionsRestored(true);
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		int count;
		return purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
	}

	/// <summary>
	/// Test only: what GetPurchaseCount answers for the item with this id.
	/// </summary>
	public static void SetPurchaseCountForTest(string id, int count)
	{
		purchaseCounts[id] = count;
	}
}
