/*
 * Runs the options panel: Awake strips rows the build or device doesn't support, OnShow copies the
 * saved options into the controls, stacks the remaining rows and may play an entry scroll
 * animation, and OnHide writes the toggles back and saves. Volume sliders are different: they
 * write their option on every scroll event, through handlers attached only while the component is
 * enabled. Picking a background or tileset passes through a premium check (backgrounds only), an
 * asset-bundle cache check and a network reachability check. The outcome is an immediate load, a
 * message box, or a download whose item and key are parked on SceneMain.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class OptionsBehaviour : NorvitiaPanel
{
	// this will be the sameas the options menu items
	public const float ITEM_HEIGHT = 52; 

	public tk2dBaseSprite SpriteFlag;
	public tk2dUIScrollbar ScollBarMusic;
	public tk2dUIScrollbar ScollBarSound;
	
	public tk2dUIToggleControl ToggleShadows;
	public tk2dUIToggleControl ToggleTime;
	public tk2dTextMesh LabelButtonLanguage;

	public GameObject GoMoreGames;
	public GameObject GoDownloadHD;
	public GameObject GoPromoCode;
	
	public tk2dUIItem ItemCheckboxSortOnStars;
	public BoxCollider ColliderCheckboxSortOnStars;	
	public tk2dUIItem ItemCheckboxQuickMatch;
	public BoxCollider ColliderCheckboxQuickMatch;	
	public tk2dUIItem ItemCheckboxMatchesLeft;
	public BoxCollider ColliderCheckboxMatchesLeft;	
	public tk2dUIItem ItemCheckboxTime;
	public BoxCollider ColliderCheckboxTime;	
	public tk2dUIItem ItemCheckboxShadows;
	public BoxCollider ColliderCheckboxShadows;	
	public tk2dUIItem ItemCheckboxNotifications;
	public BoxCollider ColliderCheckboxNotifications;	
	public tk2dUIItem ItemCheckboxFullscreen;
	public BoxCollider ColliderCheckboxFullscreen;
	public GameObject GoCheckboxFullscreen;
	public tk2dUIItem ItemCheckboxFacebook;
	public BoxCollider ColliderCheckboxFacebook;
	public GameObject GoCheckboxFacebook;

	public tk2dUIToggleControl ToggleFullscreen;
	public tk2dUIToggleControl ToggleSortOnStars;
	public tk2dUIToggleControl ToggleQuickMatch;
	public tk2dUIToggleControl ToggleMatchesLeft;
	public tk2dUIToggleControl ToggleNotifications;
	public tk2dUIToggleControl ToggleFacebook;

	public tk2dUIScrollableArea ScrollableAreaBackground;
	public tk2dUIScrollableArea ScrollableAreaTileset;
	/// <summary>
	/// Destroyed and nulled in Awake on Linux, which leaves only the built-in backgrounds in the
	/// background scroll area.
	/// </summary>
	public GameObject[] GoNonBuiltInBackgrounds;

	public tk2dUIScrollableArea ScrollableArea;
	public tk2dUIScrollbar Scrollbar;

	public BoxCollider ColliderSliderMusic;
	public BoxCollider ColliderSliderSound;
	
	/// <summary>
	/// The item whose SpriteSelected marker is shown; choosing it again only closes the game menu.
	/// </summary>
	public BackgroundItem CurrentBackgroundItem;
	public TilesetItem CurrentTilesetItem;

	/// <summary>
	/// Holds a background while the carrier-data yes/no box is open; MessageBoxBackgroundReply
	/// downloads this item on confirm. AskTilesetItem plays the same part for
	/// MessageBoxTilesetReply.
	/// </summary>
	public BackgroundItem AskBackgroundItem;
	public TilesetItem AskTilesetItem;

	public List<BackgroundItem> ListBackgroundItems;
	public List<TilesetItem> ListTilesetItems;
	
	/// <summary>
	/// Rows that OnShow stacks top to bottom in list order; Awake removes the rows it destroys so
	/// the layout loop never positions them.
	/// </summary>
	public List<Transform> ListSortItems;

	/// <summary>
	/// Once set by OnShow it is never cleared, so after the first detected scroll the entry
	/// animation no longer replays.
	/// </summary>
	private bool hasMovedScrollbars = false;
	private int numSortItems = 0;
	
	public override Transform GetPanelTransform()
	{
		return SceneMain.Instance.TransformPanelRightOptions;
	}
	
	public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }
	
	private void Awake()
	{
		// remove the fullscreen checkbox if not a standalone ppc build
		if (Globals.IsStandalonePcBuild() == false) {
			// Each removal below follows the same order: drop the row from ListSortItems, detach
			// it so it leaves the hierarchy at once (Destroy only takes effect later in the
			// frame), destroy it, then null the field. OnShow and UpdateUiElements test the
			// Fullscreen and Facebook fields for null to skip their rows.
			ListSortItems.Remove(GoCheckboxFullscreen.transform);
			GoCheckboxFullscreen.transform.parent = null;
			Destroy(GoCheckboxFullscreen);
			GoCheckboxFullscreen = null;
		}
		
		// remove the more games control if this is a portal build
		if (Globals.IsPortalBuild() == true) {
			ListSortItems.Remove(GoMoreGames.transform);
			GoMoreGames.transform.parent = null;			
			Destroy(GoMoreGames);
			GoMoreGames = null;
		}
		
		// remove the download hd control if the device can't support it
		if ((Globals.IsHdDevice() == false) || (Globals.Is4x == true) || (Globals.IsLinux() == true)) {
			ListSortItems.Remove(GoDownloadHD.transform);
			GoDownloadHD.transform.parent = null;			
			Destroy(GoDownloadHD);
			GoDownloadHD = null;
		}
		
		// remove the Facebook checkbox if this is not a friends build
		if (Globals.IsNotFriendsBuild() == true) {
			ListSortItems.Remove(GoCheckboxFacebook.transform);
			GoCheckboxFacebook.transform.parent = null;			
			Destroy(GoCheckboxFacebook);
			GoCheckboxFacebook = null;
		}

		// remove the background asset bundles 
		if (Globals.IsLinux() == true) {	
			// Fixed content length that replaces the scroll length of the background area once its
			// non-built-in items are gone.
			ScrollableAreaBackground.ContentLength = 475f;	
			for (int i=0; i<GoNonBuiltInBackgrounds.Length; i++)
			{
				Destroy(GoNonBuiltInBackgrounds[i]);
				GoNonBuiltInBackgrounds[i] = null;
			}
		}
	}
	
	public override void OnShow()
	{
		tk2dUIScrollableArea.ActiveSwipeList = null;
		
		// Copies the saved values into the controls; OnHide reads the toggles back, while the
		// volumes are already stored live by the scroll handlers.
		ScollBarMusic.Value = Globals.TheOptions.MusicVolume;
		ScollBarSound.Value = Globals.TheOptions.SoundVolume;
		ToggleShadows.IsOn = Globals.TheOptions.DarkenLockedTiles;
		ToggleTime.IsOn = Globals.TheOptions.ShowTime;
		ToggleSortOnStars.IsOn = Globals.TheOptions.SortOnStars;
		ToggleQuickMatch.IsOn = Globals.TheOptions.QuickMatch;
		ToggleMatchesLeft.IsOn = Globals.TheOptions.ShowMatchesLeft;
		ToggleNotifications.IsOn = Globals.TheOptions.Notifications;

		LabelButtonLanguage.text = Globals.TextManager.GetText("LANGUAGENAME", string.Empty);
		LabelButtonLanguage.Commit();
		
		// These two toggles are only touched when their row survived Awake; fullscreen mirrors the
		// current Screen state, not a saved option.
		if (GoCheckboxFacebook != null) {
			ToggleFacebook.IsOn = Globals.TheOptions.EnabledFacebook;
		}
		
		if (GoCheckboxFullscreen != null) {
			ToggleFullscreen.IsOn = Screen.fullScreen;
		}
		
		// After the game service is authenticated the login button in the game menu is destroyed;
		// the field is nulled even if it was already null, so later shows do nothing here.
		if (NorvitiaPlatform.hasAuthenticatedGameService == true) {
			// remove the login google play services control from the gamemenu
			if (SceneMain.Instance.GoButtonGooglePlayLogin != null) {
				SceneMain.Instance.GoButtonGooglePlayLogin.transform.parent = null;			
				Destroy(SceneMain.Instance.GoButtonGooglePlayLogin);
			}
			SceneMain.Instance.GoButtonGooglePlayLogin = null;
		}
		
		// promo codes
		bool activePromo = false;
		// The promo row is shown only for a trimmed code that is non-empty and none of "0", "-1",
		// "1" or "none"; for example "  none " trims to "none" and hides the row.
		string code = OnlineOptions.code.Trim();
		if (!string.IsNullOrEmpty(code) && code != "0" && code != "-1" && code != "1" && code != "none")
		{
			activePromo = true;
		}
		GoPromoCode.SetActive(activePromo);
		
		// Any value other than the starting 0 or the 0.5 that ThreadScrollIn sets counts as a user
		// scroll.
		if (ScrollableAreaBackground.Value != 0 && ScrollableAreaBackground.Value != 0.5f)
		{
			hasMovedScrollbars = true;
		}
		
		if (hasMovedScrollbars == false) {
			StopCoroutine("ThreadScrollIn");
			StartCoroutine(ThreadScrollIn());
		}
		
		SpriteFlag.SetSprite("flag-"+Globals.TheOptions.Language);
		
		// Collider sizing runs now, again a quarter second later through Invoke, and once more
		// from OnShowFinished.
		UpdateUiElements();
		Invoke("UpdateUiElements",0.25f);
		
		// resize the scrollarea
		float y = -552f;
		numSortItems = 0;
		for (int i = 0; i < ListSortItems.Count; i++) {
			Transform transItem = ListSortItems[i];
			if ((transItem != null) && transItem.gameObject.activeSelf == true) {
				transItem.localPosition = new Vector3(0f, y, 0f);
				y -= ITEM_HEIGHT;
				numSortItems++;
			}
		}
		ScrollableArea.ContentLength = 616f + numSortItems * ITEM_HEIGHT;
		ScrollableArea.VisibleAreaLength = SceneMain.Instance.tk2dCameraGame.ScreenExtents.height;
		Scrollbar.WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 25f / ScrollableArea.ContentLength;
		// Resets the panel to the top on every show.
		Scrollbar.Value = 0;
	}
	
	public override void OnShowFinished()
	{
		UpdateUiElements();
	}
	
	public override void OnHide()
	{
		// The old shadow setting is captured before it is overwritten, so tile states are rebuilt
		// only when the value really changed.
		bool _showShadowsOld = Globals.TheOptions.DarkenLockedTiles;
		Globals.TheOptions.DarkenLockedTiles = ToggleShadows.IsOn;
		Globals.TheOptions.ShowTime = ToggleTime.IsOn;
		Globals.TheOptions.SortOnStars = ToggleSortOnStars.IsOn;
		Globals.TheOptions.QuickMatch = ToggleQuickMatch.IsOn;
		Globals.TheOptions.ShowMatchesLeft = ToggleMatchesLeft.IsOn;
		Globals.TheOptions.Notifications = ToggleNotifications.IsOn;
		Globals.TheOptions.EnabledFacebook = ToggleFacebook.IsOn;
		
		// Turning Facebook off also clears the Facebook data on the device, when a
		// FacebookBehaviour instance exists.
		if (Globals.TheOptions.EnabledFacebook == false && FacebookBehaviour.Instance != null) {
			FacebookBehaviour.Instance.ClearFacebookOnDevice();
		}
		
		// Saves after every option has been copied, so that all of them reach the savegame.
		Globals.TheSavegame.Save();
		if (_showShadowsOld != Globals.TheOptions.DarkenLockedTiles) {
			SceneMain.Instance.TheBoard.UpdateTilesetStates();
		}
		SceneMain.Instance.TextTime.gameObject.SetActive(Globals.TheOptions.ShowTime);
		
		// The matches-left text is recomputed only while a board exists and is being played; its
		// visibility follows the option either way.
		if (SceneMain.Instance.TheBoard != null && SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING) {
			SceneMain.Instance.TheBoard.SetMatchesLeftText();
		}
		SceneMain.Instance.TextMatchesLeft.gameObject.SetActive(Globals.TheOptions.ShowMatchesLeft);
	}
	
	//  thesequence when:  swipe, velocity init, option menu open, velocity negative
	IEnumerator ThreadScrollIn()
	{
		// After a short delay each scroll area is given a synthetic swipe: set a start value,
		// press, flag a swipe in progress with a negative velocity, then release so the area
		// coasts on that velocity. The background area starts in the middle (0.5, velocity -42)
		// and the tileset area at its end (1, velocity -20).
		yield return new WaitForSeconds(0.1f);
		
		// entry anination in
		ScrollableAreaBackground.Value = 0.5f;
		ScrollableAreaBackground.BackgroundButtonDown();
		ScrollableAreaBackground.isSwipeScrollingInProgress = true;
		ScrollableAreaBackground.swipeCurrVelocity = -42;
		ScrollableAreaBackground.BackgroundButtonRelease();
		
		// entry animation in
		ScrollableAreaTileset.Value = 1;
		ScrollableAreaTileset.BackgroundButtonDown();
		ScrollableAreaTileset.isSwipeScrollingInProgress = true;
		ScrollableAreaTileset.swipeCurrVelocity = -20;
		ScrollableAreaTileset.BackgroundButtonRelease();		
	}
	
	/// <summary>
	/// Pairs with OnDisable so the volume handlers are attached only while enabled and are never
	/// added twice after re-enabling.
	/// </summary>
	private void OnEnable()
	{
		ScollBarMusic.OnScroll += MusicOnScroll;
		ScollBarSound.OnScroll += SoundOnScroll;
	}
	
	private void OnDisable()
	{
		ScollBarMusic.OnScroll -= MusicOnScroll;
		ScollBarSound.OnScroll -= SoundOnScroll;
	}
	
	private void UpdateUiElements()
	{
		// For each checkbox, Globals.FixColliderBounds runs first, then the collider width it
		// leaves grows by 60, the height is set to one row and the depth to 0.02.
		Globals.FixColliderBounds(ItemCheckboxTime);	
		ColliderCheckboxTime.size = new Vector3(ColliderCheckboxTime.size.x + 60, ITEM_HEIGHT, 0.02f);

		Globals.FixColliderBounds(ItemCheckboxShadows);	
		ColliderCheckboxShadows.size = new Vector3(ColliderCheckboxShadows.size.x + 60, ITEM_HEIGHT, 0.02f);

		Globals.FixColliderBounds(ItemCheckboxSortOnStars);	
		ColliderCheckboxSortOnStars.size = new Vector3(ColliderCheckboxSortOnStars.size.x + 60, ITEM_HEIGHT, 0.02f);

		Globals.FixColliderBounds(ItemCheckboxQuickMatch);	
		ColliderCheckboxQuickMatch.size = new Vector3(ColliderCheckboxQuickMatch.size.x + 60, ITEM_HEIGHT, 0.02f);

		Globals.FixColliderBounds(ItemCheckboxMatchesLeft);	
		ColliderCheckboxMatchesLeft.size = new Vector3(ColliderCheckboxMatchesLeft.size.x + 60, ITEM_HEIGHT, 0.02f);

		Globals.FixColliderBounds(ItemCheckboxNotifications);	
		ColliderCheckboxNotifications.size = new Vector3(ColliderCheckboxNotifications.size.x + 60, ITEM_HEIGHT, 0.02f);

		// Facebook and fullscreen are sized only when Awake kept their rows.
		if (GoCheckboxFacebook != null) {
			Globals.FixColliderBounds(ItemCheckboxFacebook);	
			ColliderCheckboxFacebook.size = new Vector3(ColliderCheckboxFacebook.size.x + 60, ITEM_HEIGHT, 0.02f);
		}
		if (GoCheckboxFullscreen != null) {
			Globals.FixColliderBounds(ItemCheckboxFullscreen);	
			ColliderCheckboxFullscreen.size = new Vector3(ColliderCheckboxFullscreen.size.x + 60, ITEM_HEIGHT, 0.02f);
		}
			
		// The sliders get a fixed 240 by 40 hit area whatever their content.
		ColliderSliderSound.size = new Vector3(240,40,0);
		ColliderSliderMusic.size = new Vector3(240,40,0);
	}
	
	private void MusicOnScroll(tk2dUIScrollbar scrollbar)
	{
		// Values below 0.05 are stored as silence, so 0.03 saves 0 and 0.05 saves 0.05; the music
		// player then re-reads the option.
		Globals.TheOptions.MusicVolume = scrollbar.Value >= 0.05f ? scrollbar.Value : 0f;
		SceneMain.Instance.TheMusicPlayer.UpdateVolume();		
	}
	
	private void SoundOnScroll(tk2dUIScrollbar scrollbar)
	{
		Globals.TheOptions.SoundVolume = scrollbar.Value >= 0.05f ? scrollbar.Value : 0f;
		// The UI audio source takes the slider value directly.
		tk2dUIAudioManager.Instance.audioSrc.volume = scrollbar.Value;
	}
	
	/// <summary>
	/// Case-insensitive linear search on the Background name; returns the first match, or null when
	/// none matches.
	/// </summary>
	public BackgroundItem FindBackgroundItem(string background)
	{
		for (int i = 0; i < ListBackgroundItems.Count; i++) {
			BackgroundItem item = ListBackgroundItems[i];
			if (item.Background.ToLower() == background.ToLower()) {
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same search as FindBackgroundItem, keyed on the Tileset name.
	/// </summary>
	public TilesetItem FindTilesetItem(string tileset)
	{
		for (int i = 0; i < ListTilesetItems.Count; i++) {
			TilesetItem item = ListTilesetItems[i];
			if (item.Tileset.ToLower() == tileset.ToLower()) {
				return item;
			}
		}
		return null;
	}
	
	public void SelectedBackground(BackgroundItem background)
	{
		if (CurrentBackgroundItem == background) {
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
			return;
		}
		
		// Premium backgrounds are refused unless KulKar or KulKar2 is set in the options or
		// Globals.HasPromoCode() is true; confirming the message leads to the upgrade screen.
		if (background.IsPremium == true && Globals.TheOptions.KulKar == false && Globals.TheOptions.KulKar2 == false && Globals.HasPromoCode() == false) {
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, 
					Globals.TextManager.GetText("background premium", string.Empty), 
					Globals.TextManager.GetText("OK", string.Empty),
					string.Empty,
					string.Empty,
					MessageBoxBackgroundPremiumReply );
			return;
		}
		
		// Uncached bundles need a download. Without a network a non-portal build only shows a
		// message and nothing changes.
		if (background.IsAssetBundle == true) {
			if (background.IsAssetBundleCached() == false) {
				if (Globals.IsPortalBuild() == false && Application.internetReachability == NetworkReachability.NotReachable) {
					SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, 
						Globals.TextManager.GetText("background no internet", string.Empty), 
						Globals.TextManager.GetText("OK", string.Empty),
						string.Empty,
						string.Empty);
				}
				else
				{
					// Portal builds and LAN connections download without asking; the progress
					// popup appears only on non-portal builds, and the menu closes.
					if (Globals.IsPortalBuild() == true || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
						SceneMain.Instance.IsDownloadingAssetBundleBackground = true;
						if (Globals.IsPortalBuild() == false) {
							SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("background downloading", string.Empty), "progress", true, true);
						}
						StartDownloadingAssetBundleBackground(background);
						SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
					}
					else if (Globals.IsPortalBuild() == false && Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
						AskBackgroundItem = background;
						SceneMain.Instance.IsDownloadingAssetBundleBackground = true;
						SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, 
							Globals.TextManager.GetText("background ask download", string.Empty), 
							Globals.TextManager.GetText("Yes", string.Empty),
							Globals.TextManager.GetText("No", string.Empty),
							string.Empty,
							MessageBoxBackgroundReply);
					}
				}
			}
			else
			{
				// Cached bundles still go through the download path, but with no popup and without
				// closing the menu.
				StartDownloadingAssetBundleBackground(background);
			}
		}
		else
		{
			// Built-in backgrounds are applied at once.
			SelectLoadedBackground(background);
		}
	}
	
	public void MessageBoxBackgroundPremiumReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM) {
			SceneMain.Instance.TheGameMenuBehaviour.ButtonUpgrade();
		}
	}
	
	public void MessageBoxBackgroundReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM) {
			SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("background downloading", string.Empty), "progress", true, true);
			StartDownloadingAssetBundleBackground(AskBackgroundItem);
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
		}
	}
	
	public void MessageBoxTilesetReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM) {
			SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("downloading", string.Empty), "progress", true, true);
			StartDownloadingAssetBundleTileset(AskTilesetItem);
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
		}
	}
	
	public void StartDownloadingAssetBundleBackground(BackgroundItem background)
	{
		// Records the item and key on SceneMain so the code that finishes loading can tell which
		// selection it belongs to. The key is built from the item name by
		// Globals.GetAssetBundleUrl.
		string key = Globals.GetAssetBundleUrl(background.Background, string.Empty);
		SceneMain.Instance.LoadingAssetBundleBackgroundItem = background;
		SceneMain.Instance.LoadingAssetBundleBackgroundKey = key;
		SceneMain.Instance.LoadingAssetBundleBackground = AssetBundleManager.GetAssetBundle(key, true);
	}
	
	public void StartDownloadingAssetBundleTileset(TilesetItem tileset)
	{
		// Tilesets are keyed by TilesetScName, not by the Tileset name used in lookups.
		string key = Globals.GetAssetBundleUrl(tileset.TilesetScName, string.Empty);
		SceneMain.Instance.LoadingAssetBundleTilesetItem = tileset;
		SceneMain.Instance.LoadingAssetBundleTilesetKey = key;
		SceneMain.Instance.LoadingAssetBundleTileset = AssetBundleManager.GetAssetBundle(key, true);
	}
	
	public void SelectLoadedBackground(BackgroundItem background)
	{
		// Moves the selection marker from the previous item to the new one before storing the name
		// in the options, which the next save persists.
		if (CurrentBackgroundItem != null) {
			CurrentBackgroundItem.SpriteSelected.gameObject.SetActive(false);
		}
		
		CurrentBackgroundItem = background;
		CurrentBackgroundItem.SpriteSelected.gameObject.SetActive(true);

		Globals.TheOptions.Background = background.Background;
		if (background.IsAssetBundle == true) {
			SceneMain.Instance.LoadBackgroundFromAssetBundle();
		}
		else
		{
			SceneMain.Instance.LoadBackgroundFromResource(background.Background);
		}
		
		// The menu is closed only when it is showing, so calls made while it is hidden don't
		// trigger ButtonClose.
		if (SceneMain.Instance.TheGameMenuBehaviour.PanelState == PANEL_STATE.SHOWING) {
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
		}
	}
	
	public void SelectLoadedTileset(TilesetItem tileset)
	{
		if (CurrentTilesetItem != null) {
			CurrentTilesetItem.SpriteSelected.gameObject.SetActive(false);
		}
		
		CurrentTilesetItem = tileset;
		CurrentTilesetItem.SpriteSelected.gameObject.SetActive(true);
		
		Globals.TheOptions.Tileset = tileset.Tileset;
		SceneMain.Instance.LoadTileset(tileset);
		
		if (SceneMain.Instance.TheGameMenuBehaviour.PanelState == PANEL_STATE.SHOWING) {
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
		}				
		
		// if the tileset was not loaded at startup yet, load up the board and start the game
		if (SceneMain.Instance.startupLoadTileset == false) {
			SceneMain.Instance.startupLoadTileset = true;
			if (SceneMain.Instance.TheTutorial.TutorialTouchMessage == false) {
				SceneMain.Instance.TheBoard.Load(false);
				if (SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.UNSTARTED) {
					SceneMain.Instance.TheStartupBehaviour.Setup();
					SceneMain.Instance.TransformPanelRightStartup.gameObject.SetActive(true);
					SceneMain.Instance.TheGameMenuBehaviour.Activate();
					SceneMain.Instance.GoButtonMenu.SetActive(true);
					SceneMain.Instance.GoButtonPuzzleMenu.SetActive(false);					
				}
			}
		}
		
	}
	
	public void SelectedTileset(TilesetItem tileset)
	{
		if (CurrentTilesetItem == tileset) {
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
			return;
		}
		
		// Follows SelectedBackground without the premium check or the carrier-data question: any
		// reachable network, or a portal build, downloads at once.
		if (tileset.IsAssetBundle == true) {
			if (tileset.IsAssetBundleCached() == false) {
				if (Globals.IsPortalBuild() == false && Application.internetReachability == NetworkReachability.NotReachable) {
					SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, 
						Globals.TextManager.GetText("download no internet", string.Empty), 
						Globals.TextManager.GetText("OK", string.Empty),
						string.Empty,
						string.Empty);
				}
				else
				{
					SceneMain.Instance.IsDownloadingAssetBundleTileset = true;
					if (Globals.IsPortalBuild() == false) {
						SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("downloading", string.Empty), "progress", true, true);
					}
					StartDownloadingAssetBundleTileset(tileset);
					SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
				}
			}
			else
			{
				StartDownloadingAssetBundleTileset(tileset);
			}
		}
		else
		{
			SelectLoadedTileset(tileset);
		}
	}

	public void CheckedFullscreen()
	{
		ClickedCheckbox();	
		// Toggles the window mode, then resizes the colliders 3 seconds later once the new
		// resolution applies.
		Screen.fullScreen = !Screen.fullScreen;
		Invoke("UpdateUiElements", 3f);
	}
	
	public void ClickedCheckbox()
	{
		SceneMain.Instance.PlaySoundClip( SceneMain.Instance.TheSoundCore.SoundTileMatch, false );
	}
	
	public void ButtonLanguage()
	{
		Globals.GAME_LANGUAGE_TYPE gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
		// Steps to the next language in a fixed cycle; Swedish wraps to Chinese, and any value not
		// listed falls back to English.
		switch(Globals.GameLanguage) {
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_CHINESE: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DANISH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DANISH: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_JAPANESE; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_JAPANESE: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_KOREAN; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_KOREAN: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH; break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH: gameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_CHINESE; break;
		}
		Globals.GameLanguage = gameLanguage;
		Globals.TheOptions.Language = Globals.GetLanguageString();
		
		SpriteFlag.SetSprite("flag-"+Globals.TheOptions.Language);
		UpdateLanguage();
	}
	
	public void UpdateLanguage()
	{
		// Order matters: select the language, reload the texts, apply the PC text replacements on
		// top, relabel, push to all localized text, then relayout and resize the colliders, since
		// label widths change.
		Globals.SetGameLanguage();
		Globals.TextManager.Refresh();
		
		// replace the message text for pc build
		Globals.ReplacePcBuildText();
		
		LabelButtonLanguage.text = Globals.TextManager.GetText("LANGUAGENAME", string.Empty);
		LabelButtonLanguage.Commit();
		
		Globals.UpdateAllLocalizedText();

		SceneMain.Instance.ResizedWindow();
		UpdateUiElements();
	}
	
	private void ButtonCredits()
	{
		// Each of these buttons opens its panel through Activate with the same 0.01f argument.
		SceneMain.Instance.TheCreditsBehaviour.Activate(0.01f);		
	}
	
	private void ButtonHelp()
	{
		SceneMain.Instance.TheHelpBehaviour.Activate(0.01f);		
	}
	
	private void ButtonMoreGames()
	{
		SceneMain.Instance.TheShareListBehaviour.Activate(0.01f);
	}
	
	public void ButtonDownloadHD()
	{
		// No network shows a message and LAN starts at once. Carrier data asks first on non-portal
		// builds only, so a portal build on carrier data does nothing.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, 
				Globals.TextManager.GetText("INTERNET UNAVAILABLE", string.Empty), 
				Globals.TextManager.GetText("OK", string.Empty),
				string.Empty,
				string.Empty);
		}
		else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			StartHdDownload();
		}
		else if (Globals.IsPortalBuild() == false && Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, 
				Globals.TextManager.GetText("ASK DOWNLOAD HD", string.Empty), 
				Globals.TextManager.GetText("Yes", string.Empty),
				Globals.TextManager.GetText("No", string.Empty),
				string.Empty,
				MessageBoxDownloadHdReply);
		}
	}
	
	public void ButtonResetBoards()
	{
		// Asks before wiping; MessageBoxResetBoardsReply clears the boards and saves only on
		// confirm.
		SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, 
			Globals.TextManager.GetText("RESET BOARDS MESSAGE", string.Empty), 
			Globals.TextManager.GetText("Yes", string.Empty),
			Globals.TextManager.GetText("No", string.Empty),
			string.Empty,
			MessageBoxResetBoardsReply);
	}
	
	private void ButtonPromoCode()
	{
	}
	
	private void StartHdDownload()
	{
	}
	
	private void OnHdDownloadCompleted()
	{
		// Logs the analytics event, then reports success; MessageBoxHdReply acts on the
		// confirmation.
		SceneMain.Instance.AnalyticsLogEvent("Tapped - Finished Downloading HD");
		SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, 
			Globals.TextManager.GetText("FINISHED DOWNLOADING HD", string.Empty), 
			Globals.TextManager.GetText("OK", string.Empty),
			string.Empty,
			string.Empty,
			MessageBoxHdReply);
	}
	
	private void OnHdDownloadError(string error)
	{
		SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("ERROR DOWNLOADING HD", string.Empty), "progress", true, false);
	}

	public void MessageBoxDownloadHdReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM) {
			StartHdDownload();
		}
	}

	public void MessageBoxHdReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM) {
			// On confirm the screen goes black, the background option is set to "ScBackground-01",
			// and the app quits 0.1 seconds later through Invoke.
			SceneMain.Instance.MakeScreenBlack();
			Globals.TheOptions.Background = "ScBackground-01";
			Invoke("WaitAndQuit", 0.1f);
		}
	}
	
	public void MessageBoxResetBoardsReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM) {
			SceneMain.Instance.TheBoardGroupList.ClearBoards();
			Globals.TheSavegame.Save();
		}
	}
	
	private void WaitAndQuit()
	{
		Application.Quit();
	}
	
	private void Update()
	{
	}
}
