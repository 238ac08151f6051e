/*
 * Base component for per-platform services; every hook is an empty virtual, so a platform
 * overrides only what it supports. Awake keeps the object alive across scene loads, so the
 * component kept by the platform class stays valid after a scene change.
 */
using UnityEngine;

public abstract class NorvitiaPlatformMonobehaviour : MonoBehaviour
{
	protected NorvitiaPlatformMonobehaviour()
	{
	}

	public void Awake() 
	{ 
		DontDestroyOnLoad(gameObject); 
	}

	public virtual void RetrieveProducts()
	{
	}

	public virtual void EnableIAPEvents()
	{
	}

	public virtual void DisableIAPEvents()
	{
	}

	public virtual void StartIAPurchase(string id)
	{
	}

	public virtual void RestorePurchases()
	{
	}

	protected virtual void FinishPurchase()
	{
	}

	protected virtual void PurchaseSuccessful(bool restoring, string id)
	{
	}

	/// <summary>
	/// Starts as Idle; Purchasing, Restoring and RetrieveProducts track what is in progress.
	/// </summary>
	public NorvitiaPlatformMonobehaviour.PurchaseState state = NorvitiaPlatformMonobehaviour.PurchaseState.Idle;

	public string IAPString = string.Empty;

	public enum PurchaseState
	{
		Purchasing,
		Restoring,
		Idle,
		RetrieveProducts
	}
}
