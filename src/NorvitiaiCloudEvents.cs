/*
 * Syncs the savegame from the iCloud key-value store on macOS versions where
 * Globals.HasBelowMountainLion() is false. It synchronizes once at start and subscribes to
 * iCloudManager events while enabled. On a store change it copies the cloud save into PlayerPrefs.
 * It then reloads the savegame at once in SceneMain, or otherwise sets a flag for a later load.
 */
using System.Collections.Generic;
using UnityEngine;

public class NorvitiaiCloudEvents : MonoBehaviour
{
	public NorvitiaiCloudEvents()
	{
	}

	private void Start()
	{
		if (!Globals.HasBelowMountainLion())
		{
			iCloudBinding.synchronize();
		}
	}

	private void OnEnable()
	{
		if (!Globals.HasBelowMountainLion())
		{
			// Handlers are removed in OnDisable under the same check, so the static events never
			// keep a disabled component attached.
			iCloudManager.keyValueStoreDidChangeEvent += this.keyValueStoreDidChangeEvent;
			iCloudManager.entitlementsMissingEvent += this.entitlementsMissingEvent;
			iCloudManager.documentStoreUpdatedEvent += this.MacdocumentStoreUpdatedEvent;
		}
	}

	private void OnDisable()
	{
		if (!Globals.HasBelowMountainLion())
		{
			iCloudManager.keyValueStoreDidChangeEvent -= this.keyValueStoreDidChangeEvent;
			iCloudManager.entitlementsMissingEvent -= this.entitlementsMissingEvent;
			iCloudManager.documentStoreUpdatedEvent -= this.MacdocumentStoreUpdatedEvent;
		}
	}

	private void keyValueStoreDidChangeEvent(List<object> keys)
	{
		Debug.Log("keyValueStoreDidChangeEvent.");
		string key = "c.save";
		// The cloud value is copied into PlayerPrefs under the same key before the savegame is
		// loaded.
		PlayerPrefs.SetString(key, P31Prefs.getString(key));

		if (Application.loadedLevelName == "SceneMain")
			Globals.TheSavegame.Load(true, true);
		else
			Globals.ScheduledCloudLoad = true;

		if (Application.loadedLevelName == "SceneMain" && SceneMain.Instance != null)
		{
			// The first sync after FirstCloudSync is set clears the flag silently; later syncs
			// show the "CLOUD SYNCED" popup.
			if(Globals.TheOptions != null && Globals.TheOptions.FirstCloudSync)
				Globals.TheOptions.FirstCloudSync = false;
			else
				SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("CLOUD SYNCED", string.Empty), "check", false, false, null);
		}
	}

	private void ubiquityIdentityDidChangeEvent()
	{
		Debug.Log("ubiquityIdentityDidChangeEvent");
	}

	private void entitlementsMissingEvent()
	{
		Debug.Log("entitlementsMissingEvent");
	}

	private void MacdocumentStoreUpdatedEvent(List<iCloudManager.iCloudDocument> files)
	{
	}
}
