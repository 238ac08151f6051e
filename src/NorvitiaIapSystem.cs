/*
 * Lazily created singleton that wraps the Unibill billing library for two non-consumable packs.
 * Setup attaches the event handlers and initialises the biller, except on PC. onBillerReady
 * records whether billing works and, on several store platforms, silently restores purchases.
 * BuyItem and RestoreItems start the store flow; if billing isn't ready they show a failure
 * message with the last Unibill error instead. Each store callback ends in FinishPurchase, which
 * clears the purchase flag and tells the upgrade screen to finish. The two request flags decide
 * whether a result is shown to the user or treated as a restore.
 */
using UnityEngine;

public class NorvitiaIapSystem
{
	public const string ITEM_PACK1 = "pack1";
	public const string ITEM_PACK2 = "pack2";

	/// <summary>
	/// True only for a restore the user asked for; it decides whether onTransactionsRestored shows
	/// a result box.
	/// </summary>
	public bool customerRequestedRestore = false;
	/// <summary>
	/// Set while a user-started purchase is pending; onPurchased treats a purchase arriving without
	/// it as a restore.
	/// </summary>
	public bool customerRequestedPurchase = false;
	/// <summary>
	/// Set by onPurchased; after a restore it picks the "restore complete" or the "restore none"
	/// message.
	/// </summary>
	public bool didUnlockPurchase = false;
	/// <summary>
	/// Set by onBillerReady. It stays false on PC, where Setup never initialises billing, so
	/// BuyItem and RestoreItems show the failure message there.
	/// </summary>
	private bool billingSuccess = false;

	private static NorvitiaIapSystem s_Instance = null;

	public static NorvitiaIapSystem Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new NorvitiaIapSystem();
			}

			return s_Instance;
		}
	}

	public void Setup(NorvitiaPlatform platform)
	{
		if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC)
		{
			return;
		}

		// Setup should run once: each call adds the handlers again, so a second call would run
		// every callback twice.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;               

		Unibiller.Initialise(null);
	}

	public void BuyItem(string id)
	{
		if (billingSuccess)
		{
			StandaloneChecks();
			customerRequestedPurchase = true;
			Unibiller.initiatePurchase(id, string.Empty);
		}
		else
		{
			// The error suffix is ": " plus the last error name; BILLER_NOT_READY_OSX is replaced
			// by a hint to check the device settings.
			string errorAppended = (HasAnyErrors() ? ": " + GetLastError().ToString() : string.Empty);
			if (HasAnyErrors() && GetLastError() == UnibillError.BILLER_NOT_READY_OSX)
			{
				errorAppended = " Check if In-App Purchases are Restricted/Disabled in Settings.";
			}
			// FinishPurchase runs before the message box, so the upgrade screen is released even
			// though no purchase started.
			FinishPurchase();
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("purchase failed") + errorAppended, Globals.TextManager.GetText("OK"), string.Empty, string.Empty, ClosedMessageBox);
		}
	}

	public void RestoreItems()
	{
		if (billingSuccess)
		{
			StandaloneChecks();
			// didUnlockPurchase is cleared so that only purchases delivered by this restore decide
			// the final message.
			didUnlockPurchase = false;
			customerRequestedRestore = true;
			Unibiller.restoreTransactions();
		}
		else
		{
			string errorAppended = (HasAnyErrors() ? ": " + GetLastError().ToString() : string.Empty);
			if (HasAnyErrors() && GetLastError() == UnibillError.BILLER_NOT_READY_OSX)
			{
				errorAppended = " Check if In-App Purchases are Restricted/Disabled in Settings.";
			}
			FinishPurchase();
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("restore failed") + errorAppended, Globals.TextManager.GetText("OK"), string.Empty, string.Empty, ClosedMessageBox);
		}
	}

	/// <summary>
	/// Restores without any message: customerRequestedRestore is false, so onTransactionsRestored
	/// shows nothing.
	/// </summary>
	public void SilentRestoreItems()
	{
		didUnlockPurchase = false;
		customerRequestedRestore = false;
		Unibiller.restoreTransactions();
	}

	void StandaloneChecks()
	{
		// runInBackground is turned off again only in ClosedMessageBox, after a result box is
		// dismissed.
		Application.runInBackground = true;
	}

	public void ClosedMessageBox(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		Application.runInBackground = false;
	}

	public string GetItemPrice(string id)
	{
		if (Unibiller.Initialised && Unibiller.AllNonConsumablePurchasableItems != null)
		{
			foreach (PurchasableItem pack in Unibiller.AllNonConsumablePurchasableItems)
			{
				if (pack != null && (pack.Id.ToLower().CompareTo(id.ToLower())) == 0 && !string.IsNullOrEmpty(pack.localizedPriceString))
				{
					// ",00" and ".00" are removed, so "€2,00" becomes "€2" and "$3.00" becomes
					// "$3".
					return pack.localizedPriceString.Replace(",00", string.Empty).Replace(".00", string.Empty);
				}
			}
		}
		return string.Empty;
	}

	public void UpdatePurchasedItems()
	{
		// Unlocks a pack when the store reports it as purchased but its option flag (KulKar for
		// pack1, KulKar2 for pack2) is still false, passing restoring = true.
		if (!Globals.TheOptions.KulKar && IsItemPurchased(ITEM_PACK1))
		{
			PurchaseSuccessful(true, ITEM_PACK1); // auto purchase ITEM_PACK1
		}
		if (!Globals.TheOptions.KulKar2 && IsItemPurchased(ITEM_PACK2))
		{
			PurchaseSuccessful(true, ITEM_PACK2); // auto purchase ITEM_PACK2
		}
	}

	public bool IsItemPurchased(string id)
	{
		if (Unibiller.Initialised && Unibiller.AllNonConsumablePurchasableItems != null)
		{
			foreach (PurchasableItem pack in Unibiller.AllNonConsumablePurchasableItems)
			{
				// Ids compare case-insensitively; a pack counts as owned when its purchase count
				// is above zero.
				if (pack != null && (pack.Id.ToLower().CompareTo(id.ToLower())) == 0 && Unibiller.GetPurchaseCount(pack) > 0)
				{
					return true;
				}
			}
		}

		return false;
	}

	private void FinishPurchase()
	{
		customerRequestedPurchase = false;
		if (SceneMain.Instance != null && SceneMain.Instance.TheUpgradeBehaviour != null)
		{
			SceneMain.Instance.TheUpgradeBehaviour.FinishThePurchase();
		}
	}

	private void PurchaseSuccessful(bool restoring, string pack)
	{
		if (SceneMain.Instance != null && SceneMain.Instance.TheUpgradeBehaviour != null)
		{
			SceneMain.Instance.TheUpgradeBehaviour.PurchaseWasSuccessful(restoring, pack);
		}
		FinishPurchase();
	}

	private bool HasAnyErrors()
	{
		// The upper bound is -1 for an empty array, so this is true only when at least one error
		// exists.
		if (Unibiller.Errors != null && Unibiller.Errors.GetUpperBound(0) >= 0)
		{
			return true;
		}

		return false;
	}

	private UnibillError GetLastError()
	{
		// Returns the last array entry; call it only after HasAnyErrors has returned true.
		return Unibiller.Errors[Unibiller.Errors.GetUpperBound(0)];
	}

	private void onBillerReady(UnibillState state)
	{
		Debug.Log("onBillerReady:" + state);
		// Any state except CRITICAL_ERROR counts as working billing.
		billingSuccess = (state != UnibillState.CRITICAL_ERROR);
		if (billingSuccess)
		{
			// These store platforms restore silently at startup, so earlier purchases are unlocked
			// without the user asking.
			if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore)
			{
				SilentRestoreItems();
			}
		}
		else
		{
			if (HasAnyErrors())
			{
				UnibillError theError = GetLastError();
				// These three errors are not reported; any other startup error is sent through
				// CrashLog.
				if (theError != UnibillError.AMAZON_SKU_UNAVAILABLE &&
					theError != UnibillError.BILLER_NOT_READY_OSX &&
					theError != UnibillError.WINDOWSSTORE_CANT_RESET_LOCAL_DATA)
				{
					NorvitiaExceptionHandler.Instance.CrashLog(theError.ToString(), "onBillerReady FAILED", string.Empty);
				}
			}
		}
	}

	private void onTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
		UpdatePurchasedItems();
		if (customerRequestedRestore)
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText(didUnlockPurchase ? "restore complete" : "restore none"), Globals.TextManager.GetText("OK"), string.Empty, string.Empty, ClosedMessageBox);
		}
		// The flag is cleared after the message, so a later silent restore stays quiet.
		customerRequestedRestore = false;
		FinishPurchase();
	}

	private void onPurchased(PurchaseEvent e)
	{
		// A purchase is successful.
		Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
		didUnlockPurchase = true;
		// restoring is true when no user purchase is pending, as with a purchase delivered during
		// a restore.
		PurchaseSuccessful(!customerRequestedPurchase, e.PurchasedItem.Id);
	}

	private void onCancelled(PurchasableItem item)
	{
		// A purchase was cancelled by the user.You should reset any state and/or UI
		Debug.Log("Purchase cancelled: " + item.Id);
		FinishPurchase();
	}

	private void onFailed(PurchasableItem item)
	{
		// A purchase failed.You should reset any state and/or UI
		Debug.Log("Purchase failed: " + item.Id);
		// Only a user-started purchase shows the failure box; failures during a restore just
		// finish.
		if (customerRequestedPurchase)
		{
			string errorAppended = (HasAnyErrors() ? ": " + GetLastError().ToString() : string.Empty);
			if (HasAnyErrors() && GetLastError() == UnibillError.BILLER_NOT_READY_OSX)
			{
				errorAppended = " Check if In-App Purchases are Restricted/Disabled in Settings.";
			}
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("PURCHASE FAILED") + errorAppended, Globals.TextManager.GetText("OK"), string.Empty, string.Empty, ClosedMessageBox);
		}

		FinishPurchase();
	}
}
