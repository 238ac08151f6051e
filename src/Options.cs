/*
 * Holds the game's user settings and one-time flags as public fields and persists them through
 * Globals.TheSavegame.save under keys prefixed "s.o.". Save first refreshes DemoTimeLeft from the
 * demo timer and then writes every field. Load reads each key back with a default, and the
 * checkIcloud flag is forwarded only for some keys. After reading, Load may clear Unity's asset
 * cache, reset the tileset and background, and load the tileset into SceneMain, falling back to
 * "classic". StarsCount is kept in memory as a list of increments but saved as their single sum.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Options
{
	// Default values
	private const float DefaultSoundVolume = 0.65f;
	private const float DefaultMusicVolume = 0.4f;
	private const int ResetCacheDefault = 1;

	public float SoundVolume = DefaultSoundVolume;
	public float MusicVolume = DefaultMusicVolume;
	
	public bool DarkenLockedTiles = true;
	public string Background = string.Empty;
	public string Tileset = string.Empty;
	public bool ShowTime = false;
	public bool RateShow = true;
	public int RateAskCount = 0;
	public bool EnabledGameService = false;
	public bool TutorialUndoShown = false;
	public bool TutorialHintShown = false;

	public int AndroidDailyNotificationId = -1;
	public int AndroidWeeklyNotificationId = -1;
	
	public int AndroidWeeklyNotificationId10 = -1;
	public int AndroidWeeklyNotificationId14 = -1;
	
	public string Language = string.Empty;

	/// <summary>
	/// The getter sums every entry of ListStarsCount. The setter only appends entries, so after any
	/// set the getter returns exactly the value just set.
	/// </summary>
	public int StarsCount
	{
		get
		{
			int result = 0;	
			for (int i = 0; i < ListStarsCount.Count; ++i)
				result += ListStarsCount[i];
			return result;
		}
		set
		{
			// First set on an empty list splits the value into two halves, plus a 1 for odd
			// values. For example, 7 gives [3, 3, 1], which sums to 7. A value of 0 gives [0, 0].
			if (ListStarsCount.Count == 0)
			{
				int inValue = value;
				ListStarsCount.Add(inValue / 2);
				ListStarsCount.Add(inValue / 2);
				if (inValue % 2 != 0)
				{
					//odd number so we then need to add one here
					ListStarsCount.Add(1);
				}
			}
			else
			{
				// Read the current sum before appending so the stored entry is only the change.
				// For example, a sum of 7 set to 10 appends 3, and lowering the value appends a
				// negative entry.
				int oldValue = this.StarsCount;
				int newValue = value;
				int diff = newValue - oldValue;
				ListStarsCount.Add(diff);
				// Caps the list at 20 entries. The oldest entry is folded into the next one before
				// removal, so the sum is unchanged.
				if (ListStarsCount.Count > 20)
				{
					ListStarsCount[1] += ListStarsCount[0];
					ListStarsCount.RemoveAt(0);
				}
			}
		}
	}
	
	public bool DidRate = false;
	public bool KulKar = false;
	public bool KulKar2 = false;
	public int CurrentPlayerDID = -1;
	public int CurrentPlayerDID2 = -1;
	public bool HasChangedBackgroundTileset = false;
	public bool ShownReminderChangeBackground = false;
	public bool ShownMessageHdEnabled = false;
	public bool ShownMessageHdAvailable = false;
	public string RegistrationKey = string.Empty;
	public bool HasExpired = false;
	public float DemoTimeLeft = 3600;
	public string PromoCode = string.Empty;
	public int StandardBoardSet = 0;
	public string ShownUpdateMessage = string.Empty;
	public bool FirstLaunch = true;
	public bool QuickMatch = false;
	public bool ShowMatchesLeft = false;
	public bool FirstCloudSync = true;
	public bool SortOnStars = false;
	public int InstallDate = -1;
	public string CurrentAssetBundlePrefix = string.Empty;	// Used to remember the previous tileset used for downloading
	public bool Notifications = true;
	
	public float LastShownFullscreenAd = 0;
	public int LastDailyDay = -1;
	
	public int ResetCache = 0;
	public bool ResetFullscreen = false;
	
	public bool EnabledFacebook = false;
	
	/// <summary>
	/// Only reached through StarsCount. It is never saved itself: Save writes only the sum, and
	/// Load rebuilds the list from that sum through the setter.
	/// </summary>
	private List<int> ListStarsCount = new List<int>();

	public void Save()
	{
		// DemoTimeLeft is recalculated as the phase length minus the elapsed time only while a
		// demo timer exists. Otherwise the last loaded value is saved again.
		if(Globals.DemoTimer != null)
			DemoTimeLeft = Globals.DemoTimer.GetCurrentPhaseLength() - Globals.DemoTimer.GetElapsedTime ();
		Globals.TheSavegame.save.SetBool("s.o.FirstLaunch", FirstLaunch, true);
		Globals.TheSavegame.save.SetBool("s.o.FirstCloudSync", FirstCloudSync, true);
		Globals.TheSavegame.save.SetFloat("s.o.MusicVolume", MusicVolume, true);
		Globals.TheSavegame.save.SetFloat("s.o.SoundVolume", SoundVolume, true);
		Globals.TheSavegame.save.SetBool("s.o.DarkenLockedTiles", DarkenLockedTiles, true);
		Globals.TheSavegame.save.SetBool("s.o.ShowTime", ShowTime, true);
		Globals.TheSavegame.save.SetString("s.o.Background", Background, true);
		Globals.TheSavegame.save.SetString("s.o.Tileset", Tileset, true);
		Globals.TheSavegame.save.SetInt("s.o.RateAskCount", RateAskCount, true);
		Globals.TheSavegame.save.SetBool("s.o.RateShow", RateShow, true);
		Globals.TheSavegame.save.SetBool("s.o.EnabledGameService", EnabledGameService, true);
		Globals.TheSavegame.save.SetInt("s.o.StarsCount", StarsCount, true);
		Globals.TheSavegame.save.SetBool("s.o.TutorialUndoShown", TutorialUndoShown, true);
		Globals.TheSavegame.save.SetBool("s.o.TutorialHintShown", TutorialHintShown, true);
		Globals.TheSavegame.save.SetInt("s.o.AndroidDailyNotificationId", AndroidDailyNotificationId, true);
		Globals.TheSavegame.save.SetInt("s.o.AndroidWeeklyNotificationId", AndroidWeeklyNotificationId, true);
		Globals.TheSavegame.save.SetInt("s.o.AndroidWeeklyNotificationId10", AndroidWeeklyNotificationId10, true);
		Globals.TheSavegame.save.SetInt("s.o.AndroidWeeklyNotificationId14", AndroidWeeklyNotificationId14, true);
		Globals.TheSavegame.save.SetString("s.o.Language", Language, true);
		Globals.TheSavegame.save.SetBool("s.o.DidRate", DidRate, true);
		Globals.TheSavegame.save.SetBool("s.o.BraveVo", KulKar, true);
		Globals.TheSavegame.save.SetBool("s.o.BraveVo2", KulKar2, true);
		Globals.TheSavegame.save.SetInt("s.o.CurrentPlayerDID", CurrentPlayerDID, true);
		Globals.TheSavegame.save.SetInt("s.o.CurrentPlayerDID2", CurrentPlayerDID2, true);
		Globals.TheSavegame.save.SetBool("s.o.HasChangedBackgroundTileset", HasChangedBackgroundTileset, true);
		Globals.TheSavegame.save.SetBool("s.o.ShownReminderChangeBackground", ShownReminderChangeBackground, true);
		Globals.TheSavegame.save.SetBool("s.o.ShownMessageHdEnabled", ShownMessageHdEnabled, true);
		Globals.TheSavegame.save.SetBool("s.o.ShownMessageHdAvailable", ShownMessageHdAvailable, true);
		Globals.TheSavegame.save.SetString("s.o.RegistrationKey", RegistrationKey, true);
		Globals.TheSavegame.save.SetBool("s.o.HasExpired", HasExpired, true);
		Globals.TheSavegame.save.SetFloat("s.o.DemoTimeLeft", DemoTimeLeft, true);
		Globals.TheSavegame.save.SetString("s.o.PromoCode", PromoCode, true);
		Globals.TheSavegame.save.SetInt("s.o.StandardBoardSet", StandardBoardSet, true);
		Globals.TheSavegame.save.SetString("s.o.ShownUpdateMessage", ShownUpdateMessage, true);
		Globals.TheSavegame.save.SetBool("s.o.QuickMatch", QuickMatch, true);
		Globals.TheSavegame.save.SetBool("s.o.ShowMatchesLeft", ShowMatchesLeft, true);
		Globals.TheSavegame.save.SetBool("s.o.SortOnStars", SortOnStars, true);
		Globals.TheSavegame.save.SetInt("s.o.InstallDate", InstallDate, true);
		Globals.TheSavegame.save.SetString("s.o.CurrentAssetBundlePrefix", CurrentAssetBundlePrefix, true);
		Globals.TheSavegame.save.SetBool("s.o.Notifications", Notifications, true);
		Globals.TheSavegame.save.SetFloat("s.o.LastShownFullscreenAd", LastShownFullscreenAd, true);
		Globals.TheSavegame.save.SetInt("s.o.LastDailyDay", LastDailyDay, true);
		Globals.TheSavegame.save.SetInt("s.o.ResetCache", ResetCache, true);
		Globals.TheSavegame.save.SetBool("s.o.ResetFullscreen", ResetFullscreen, true);
		Globals.TheSavegame.save.SetBool("s.o.EnabledFacebook", EnabledFacebook, true);
	}

	public void Load(bool checkIcloud)
	{
		FirstLaunch = Globals.TheSavegame.save.GetBool("s.o.FirstLaunch", true, checkIcloud, false);
		FirstCloudSync = Globals.TheSavegame.save.GetBool("s.o.FirstCloudSync", true, checkIcloud, false);
		// Both volume keys always pass false instead of checkIcloud, so volume is never taken from
		// the cloud copy.
		MusicVolume = Globals.TheSavegame.save.GetFloat("s.o.MusicVolume", Options.DefaultMusicVolume, false, false);
		SoundVolume = Globals.TheSavegame.save.GetFloat("s.o.SoundVolume", Options.DefaultSoundVolume, false, false);
		DarkenLockedTiles = Globals.TheSavegame.save.GetBool("s.o.DarkenLockedTiles", true, checkIcloud, true);
		ShowTime = Globals.TheSavegame.save.GetBool("s.o.ShowTime", false, checkIcloud, true);
		// When the keys are absent, the background defaults to "ScBackground-01" and the tileset
		// to "classic". The cache reset below falls back to the same two values.
		Background = Globals.TheSavegame.save.GetString("s.o.Background", "ScBackground-01", checkIcloud, true);
		Tileset = Globals.TheSavegame.save.GetString("s.o.Tileset", "classic", checkIcloud, true);
		RateAskCount = Globals.TheSavegame.save.GetInt("s.o.RateAskCount", 0, checkIcloud, true, false);
		RateShow = Globals.TheSavegame.save.GetBool("s.o.RateShow", true, checkIcloud, false);
		EnabledGameService = Globals.TheSavegame.save.GetBool("s.o.EnabledGameService", false, false, false);
		// Assigning through the StarsCount setter rebuilds ListStarsCount from the saved total. It
		// uses the halves split when the list is empty.
		StarsCount = Globals.TheSavegame.save.GetInt("s.o.StarsCount", 0, checkIcloud, true, false);
		TutorialUndoShown = Globals.TheSavegame.save.GetBool("s.o.TutorialUndoShown", false, checkIcloud, true);
		TutorialHintShown = Globals.TheSavegame.save.GetBool("s.o.TutorialHintShown", false, checkIcloud, true);
		AndroidDailyNotificationId = Globals.TheSavegame.save.GetInt("s.o.AndroidDailyNotificationId", -1, false, false, false);
		AndroidWeeklyNotificationId = Globals.TheSavegame.save.GetInt("s.o.AndroidWeeklyNotificationId", -1, false, false, false);
		AndroidWeeklyNotificationId10 = Globals.TheSavegame.save.GetInt("s.o.AndroidWeeklyNotificationId10", -1, false, false, false);
		AndroidWeeklyNotificationId14 = Globals.TheSavegame.save.GetInt("s.o.AndroidWeeklyNotificationId14", -1, false, false, false);
		Language = Globals.TheSavegame.save.GetString("s.o.Language", "default", checkIcloud, true);
		DidRate = Globals.TheSavegame.save.GetBool("s.o.DidRate", false, checkIcloud, true);
		CurrentPlayerDID = Globals.TheSavegame.save.GetInt("s.o.CurrentPlayerDID", -1, false, false, false);
		CurrentPlayerDID2 = Globals.TheSavegame.save.GetInt("s.o.CurrentPlayerDID2", -1, false, false, false);
		HasChangedBackgroundTileset = Globals.TheSavegame.save.GetBool("s.o.HasChangedBackgroundTileset", false, checkIcloud, true);
		ShownReminderChangeBackground = Globals.TheSavegame.save.GetBool("s.o.ShownReminderChangeBackground", false, checkIcloud, true);
		ShownMessageHdEnabled = Globals.TheSavegame.save.GetBool("s.o.ShownMessageHdEnabled", false, false, false);
		ShownMessageHdAvailable = Globals.TheSavegame.save.GetBool("s.o.ShownMessageHdAvailable", false, false, false);
		RegistrationKey = Globals.TheSavegame.save.GetString("s.o.RegistrationKey", string.Empty, checkIcloud, true);
		HasExpired = Globals.TheSavegame.save.GetBool("s.o.HasExpired", false, checkIcloud, true);
		DemoTimeLeft = Globals.TheSavegame.save.GetFloat("s.o.DemoTimeLeft", 3600, checkIcloud, false);
		PromoCode = Globals.TheSavegame.save.GetString("s.o.PromoCode", string.Empty, false, false);
		// Defaults to -1 rather than the field's 0, so a missing key can be told apart from a real
		// value. The -1 sentinel is resolved at the end of Load.
		StandardBoardSet = Globals.TheSavegame.save.GetInt("s.o.StandardBoardSet", -1, false, false, false);
		ShownUpdateMessage = Globals.TheSavegame.save.GetString("s.o.ShownUpdateMessage", "l", false, false);
		QuickMatch = Globals.TheSavegame.save.GetBool("s.o.QuickMatch", false, checkIcloud, false);
		ShowMatchesLeft = Globals.TheSavegame.save.GetBool("s.o.ShowMatchesLeft", false, checkIcloud, false);
		SortOnStars = Globals.TheSavegame.save.GetBool("s.o.SortOnStars", false, checkIcloud, false);
		// A missing key defaults to today's date as an int. The install date therefore becomes
		// fixed the first time it is saved after loading.
		InstallDate = Globals.TheSavegame.save.GetInt("s.o.InstallDate", Globals.GetTodaysDateAsInt(), checkIcloud, false, false);
		CurrentAssetBundlePrefix = Globals.TheSavegame.save.GetString("s.o.CurrentAssetBundlePrefix", string.Empty, false, false);
		Notifications = Globals.TheSavegame.save.GetBool("s.o.Notifications", true, checkIcloud, true);
		LastShownFullscreenAd = Globals.TheSavegame.save.GetFloat("s.o.LastShownFullscreenAd", 0, false, false);
		// Like InstallDate, a missing LastDailyDay defaults to today.
		LastDailyDay = Globals.TheSavegame.save.GetInt("s.o.LastDailyDay", Globals.GetTodaysDateAsInt(), false, false, false);
		ResetCache = Globals.TheSavegame.save.GetInt("s.o.ResetCache", 0, false, false, false);
		ResetFullscreen = Globals.TheSavegame.save.GetBool("s.o.ResetFullscreen", false, false, false);
		// The default is true only for builds that pass IsNotFriendsBuild as false, where
		// OnlineOptions.allowfb is 1 and the device reports Facebook enabled. The && chain checks
		// Instance for null before calling it.
		EnabledFacebook = Globals.TheSavegame.save.GetBool("s.o.EnabledFacebook", !Globals.IsNotFriendsBuild() && OnlineOptions.allowfb == 1 && FacebookBehaviour.Instance != null && FacebookBehaviour.Instance.IsFacebookEnabledOnDevice(), false, false);
		// Both KulKar flags default to true only when the platform registration type is Full. A
		// stored value always overrides this default.
		KulKar = Globals.TheSavegame.save.GetBool("s.o.BraveVo", NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Full ? true : false, checkIcloud, true);
		KulKar2 = Globals.TheSavegame.save.GetBool("s.o.BraveVo2", NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Full ? true : false, checkIcloud, true);

		// A ResetCache below 1, including the 0 default for a missing key, clears Unity's cache
		// and restores the default tileset and background. Setting it to 1 means this happens once
		// per saved state.
		if(ResetCache < 1)
		{
			Globals.Log("Reset Cache: " + Caching.CleanCache ());
			Tileset = "classic";
			Background = "ScBackground-01";
			ResetCache = 1;
		}

		// A remembered asset bundle prefix also triggers a cache clean, after which the prefix is
		// forgotten.
		if(CurrentAssetBundlePrefix != string.Empty)
		{
			Globals.Log("Cleaning Cache: " + Caching.CleanCache());
			CurrentAssetBundlePrefix = string.Empty;
		}
		
		// Tileset loading happens only on a local load (checkIcloud false) and only when SceneMain
		// exists.
		if(!checkIcloud && SceneMain.Instance != null)
		{
			// Set up the tileset so the app starts with it
			bool errorTileset = false;

			// An empty or null saved tileset name is replaced with "classic" before loading.
			if(String.IsNullOrEmpty(Tileset))
				Tileset = "classic";
			
			try
			{
				// Boardgroup must be setup before player settings are loaded.
				if(SceneMain.Instance.TheBoardGroupList != null)
				{
					if(!SceneMain.Instance.TheBoardGroupList.hasRunSetup)
					{
						SceneMain.Instance.TheBoardGroupList.ForceSetup();
					}
				}
				SceneMain.Instance.LoadTileset(Tileset);
			}
			catch(Exception e)
			{
				// On any failure the error is logged, the field falls back to "classic", and
				// errorTileset makes the second block load it.
				NorvitiaExceptionHandler.Instance.CrashLog("Error Tileset 1 '" + Tileset + "': " + e.Message, e.StackTrace, string.Empty);
				Tileset = "classic";
				errorTileset = true;
			}
			
			try
			{
				// Loads "classic" after a failure or while an asset bundle tileset is still
				// downloading. In the downloading case the Tileset field keeps the requested name.
				if(errorTileset || SceneMain.Instance.IsDownloadingAssetBundleTileset)
					SceneMain.Instance.LoadTileset("classic");
			}
			catch(Exception e)
			{
				// A failure here is only logged, so Load still finishes and StandardBoardSet is
				// resolved below.
				NorvitiaExceptionHandler.Instance.CrashLog("Error Tileset 2 '" + Tileset + "': " + e.Message, e.StackTrace, string.Empty);
			}
		}

		// Relies on FirstLaunch having been read at the top of Load. The result is 0 on a first
		// launch and 1 otherwise.
		if(StandardBoardSet == -1)
		{
			// We've never played this game before, player downloaded the iPhone version in which we didn't support
			// standard boardset.
			// If this is his first launch, assume 3x3x3, otherwise he played one game, and most likely we were on 3x3x3
			// anyway, so default is too.
			StandardBoardSet = (FirstLaunch) ? 0 : 1;
		}
	}
}
