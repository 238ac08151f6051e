/*
 * Panel that offers two purchasable board packs and handles buying and unlocking them. Awake picks
 * one of two sub-panels by platform. OnShow fills every label from localized text, using store
 * prices with fixed fallbacks and pack sizes from the board group list, and hides the buy button
 * of each pack already owned. PurchasePremium shows the spinning wait panel and asks the in-app
 * purchase system to buy; PurchaseWasSuccessful unlocks and reports, and FinishThePurchase clears
 * the wait state. Ownership is kept in Globals.TheOptions.KulKar and KulKar2 and saved right after
 * it is set.
 */
using UnityEngine;
using System;

public class UpgradeBehaviour : NorvitiaPanel {
	
	// Exposed properties
	public GameObject GoUpgrade;
	public GameObject GoNorvitia;
	public GameObject GoPromocode;
	
	public tk2dTextMesh LabelNorvitiaMessage;
	
	/// <summary>
	/// When set, OnHide restores full-screen mode and clears the flag; no code in this class sets
	/// it.
	/// </summary>
	public bool wasFullscreen = false;
	/// <summary>
	/// Blocks a second buy request while one is pending; set in PurchasePremium and cleared only by
	/// FinishThePurchase.
	/// </summary>
	public bool attemptingPurchase = false;
	private bool didFinishPurchase = false;
	
	public tk2dTextMesh LabelPack1Header;
	public tk2dTextMesh LabelPack1Description;
	public tk2dTextMesh LabelPack1Button;
	
	public tk2dTextMesh LabelPack2Header;
	public tk2dTextMesh LabelPack2Description;
	public tk2dTextMesh LabelPack2Button;
	
	public GameObject GoPackButtonBuy1;
	public GameObject GoPackButtonBuy2;
	
	public GuiAnchor AnchorControls;
	public GuiAnchor AnchorBackground;
	
	public bool isExiting = false;
	/// <summary>
	/// Chooses the layout in OnShow and is one of the three conditions checked by IsShowingNag.
	/// </summary>
	public bool isNag = false;
	
	public GameObject PanelWaiting;
	public tk2dTextMesh LabelWaiting;
	public tk2dBaseSprite SpriteWaiting;
	public Transform TransformSpriteWaiting;
	
	public bool RotatingWaiting = false;

	public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightUpgrade; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }
	public override bool HasAds() { return false; }

	public void Awake()
	{
		// On PC the other sub-panel is shown and elsewhere the upgrade sub-panel; the promo-code
		// object always starts hidden.
		if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC)
		{
			GoNorvitia.SetActive (true);
		} else {
			GoUpgrade.SetActive (true);
		}
		GoPromocode.SetActive(false);
	}

	// Pre: None
	// Post: None
	public override void OnHide()
	{
		if (wasFullscreen)
		{
			wasFullscreen = false;
			Screen.fullScreen = true;
		}
		
		// Leaving the panel also stops the app from running in the background.
		Application.runInBackground = false;
	}
	
	// Pre: None
	// Post: None
	public override void OnShow() 
	{			
		// A nag layout uses zero offsets; otherwise both anchors move 40 units along x. Setup is
		// then run on both anchors with the new values.
		if (isNag)
		{
			AnchorControls.anchorOffset = Vector2.zero;
			AnchorBackground.anchorOffset = Vector2.zero;
			AnchorBackground.slicedSpriteSubtractDimensions = Vector2.zero;
		}
		else
		{
			AnchorControls.anchorOffset = new Vector2(40, 0);
			AnchorBackground.anchorOffset = new Vector2(40, 0);
			AnchorBackground.slicedSpriteSubtractDimensions = new Vector2(0, 0);
		}
		
		AnchorControls.Setup();
		AnchorBackground.Setup();
		
		// Default values
		string pack1Price = NorvitiaIapSystem.Instance.GetItemPrice("pack1");
		// A null or empty store price falls back to a fixed default, and the '#' in the localized
		// button text is replaced by that price.
		pack1Price = (string.IsNullOrEmpty(pack1Price)) ? GetBoardPack1DefaultPrice():pack1Price;
		LabelPack1Button.text = Globals.TextManager.GetText("BUTTON BUY PACK").Replace("#", pack1Price);
		LabelPack1Button.maxChars = LabelPack1Button.text.Length;
		LabelPack1Button.Commit();
		
		string pack2Price = NorvitiaIapSystem.Instance.GetItemPrice("pack2");
		pack2Price = (string.IsNullOrEmpty(pack2Price)) ? GetBoardPack2DefaultPrice():pack2Price;
		LabelPack2Button.text = Globals.TextManager.GetText("BUTTON BUY PACK").Replace("#", pack2Price);
		LabelPack2Button.maxChars = LabelPack2Button.text.Length;
		LabelPack2Button.Commit();
		
		// '#' is replaced by '#1' or '#2', so the header keeps a number sign before the pack
		// number.
		LabelPack1Header.text = Globals.TextManager.GetText("PACK NUMBER").Replace("#", "#1");
		LabelPack1Header.maxChars = LabelPack1Header.text.Length;
		LabelPack1Header.Commit();
		
		LabelPack2Header.text = Globals.TextManager.GetText("PACK NUMBER").Replace("#", "#2");
		LabelPack2Header.maxChars = LabelPack2Header.text.Length;
		LabelPack2Header.Commit();
		
		LabelPack1Description.text = Globals.TextManager.GetText("PACK CONTENTS").Replace ("#", SceneMain.Instance.TheBoardGroupList.GetBoardPack1Num().ToString());
		LabelPack1Description.maxChars = LabelPack1Description.text.Length;
		LabelPack1Description.Commit();
		
		LabelPack2Description.text = Globals.TextManager.GetText("PACK CONTENTS").Replace ("#", SceneMain.Instance.TheBoardGroupList.GetBoardPack2Num().ToString());
		LabelPack2Description.maxChars = LabelPack2Description.text.Length;
		LabelPack2Description.Commit();
		
		// Buy buttons are hidden for packs whose ownership flag is already set.
		GoPackButtonBuy1.SetActive(!Globals.TheOptions.KulKar);
		GoPackButtonBuy2.SetActive(!Globals.TheOptions.KulKar2);
		
		if (Globals.TheOptions.KulKar)
		{
			LabelNorvitiaMessage.text = Globals.TextManager.GetText("THANKS FOR YOUR PURCHASE TRIAL");
			LabelNorvitiaMessage.maxChars = LabelNorvitiaMessage.text.Length;
			LabelNorvitiaMessage.Commit();
		}
		else
		{
			int numBoards = SceneMain.Instance.TheBoardGroupList.GetBoardPack1Num() + SceneMain.Instance.TheBoardGroupList.GetBoardPack2Num();
			LabelNorvitiaMessage.text = Globals.TextManager.GetText("UPGRADE MESSAGE NO ADS NO BACKGROUNDS").Replace("#", "$4.95").Replace("<NUM>", numBoards.ToString());
			LabelNorvitiaMessage.maxChars = LabelNorvitiaMessage.text.Length;
			LabelNorvitiaMessage.Commit();
		}
	}
	
	// Pre: None
	// Post: None
	public string GetBoardPack1DefaultPrice()
	{
		// The pack 1 fallback price depends on whether standard boards are limited; pack 2 has a
		// single fallback.
		if (Globals.HasLimitedStandardBoards())
		{
			return "$4.99";
		}
		
		return "$2.99";
	}
	
	// Pre: None
	// Post: None
	public string GetBoardPack2DefaultPrice()
	{
		return "$2.99";
	}
	
	// Pre: None
	// Post: None
	public bool IsShowingNag()
	{
		// True only when trial mode, the nag layout and an active panel all hold.
		if (Globals.IsTrialMode() && isNag && IsActive)
		{
			return true;
		}
		
		return false;
	}
	
	// Pre: None
	// Post: None
	public void ButtonRestore()
	{
		// The wait panel stays up until StopWaiting runs.
		StartWaiting(Globals.TextManager.GetText("please wait"));
		NorvitiaIapSystem.Instance.RestoreItems();
	}
	
	// Pre: None
	// Post: None
	public void ButtonContinue()
	{
		// On an exiting panel Continue quits the app; otherwise it calls Activate(-1) and keeps
		// both menu buttons hidden while the tutorial's touch message flag is set.
		if (isExiting)
		{
			Application.Quit();
		}
		else
		{
			Activate(-1);
			
			if (SceneMain.Instance.TheTutorial.TutorialTouchMessage)
			{
				SceneMain.Instance.GoButtonMenu.SetActive(false);
				SceneMain.Instance.GoButtonPuzzleMenu.SetActive(false);
			}
		}
	}
	
	public void ButtonBuyPack1()
	{
		PurchasePremium("pack1");
	}
	
	public void ButtonBuyPack2()
	{
		PurchasePremium("pack2");
	}
	
	// Pre: None
	// Post: None
	public void ButtonCheckOut()
	{
		// Opens a web page with the lowercased platform type name as its query, unless the demo
		// check returns true.
		if (Globals.IsNookDemo())
		{
			return;
		}
		
		Application.OpenURL("http://www.mahjong-studio.example/mahjong/?" + NorvitiaPlatform.platformType.ToString().ToLower());
	}

	// Pre: None
	// Post: None
	public void StartWaiting(string message)
	{
		LabelWaiting.text = message;
		LabelWaiting.maxChars = LabelWaiting.text.Length;
		LabelWaiting.Commit();
		
		TransformSpriteWaiting.localRotation = new Quaternion(0f, 0f, 0f, 0f);
		// Update spins the wait sprite for as long as this flag is set.
		RotatingWaiting = true;
		
		PanelWaiting.SetActive(true);
	}
	
	// Pre: None
	// Post: None
	public void StopWaiting()
	{
		PanelWaiting.SetActive(false);
		RotatingWaiting = false;		
	}

	// Pre: None
	// Post: None
	public void PurchaseWasSuccessful(bool restoring, string pack)
	{
		// didFinishPurchase is set here and cleared again by FinishThePurchase.
		didFinishPurchase = true;
		UnlockPurchase(pack);
		
		if (!restoring)
		{
			int fromBoardNum = 0;
			int toBoardNum = 0;
			// Computes the board range for the thanks text. Example: with limited standard boards
			// and GetBoardPack1Num() returning 150, pack1 reports 51-200; otherwise a pack reports
			// 200 boards from its pack*BoardNum, so 401 gives 401-600. Any other pack name leaves
			// both values at 0.
			if (pack.Equals ("pack1")) 
			{
				if (Globals.HasLimitedStandardBoards()) 
				{
					fromBoardNum = 51;
					toBoardNum = fromBoardNum + SceneMain.Instance.TheBoardGroupList.GetBoardPack1Num() - 1;
				} 
				else 
				{
					fromBoardNum = SceneMain.Instance.TheBoardGroupList.pack1BoardNum;
					toBoardNum = fromBoardNum + 200 -1;
				}
			}
			if (pack.Equals ("pack2")) 
			{
				fromBoardNum = SceneMain.Instance.TheBoardGroupList.pack2BoardNum;
				toBoardNum = fromBoardNum + 200 -1;
			}
			
			bool wasTrialMode = false;
			// Trial mode or Linux shows the short thanks message without a board range.
			if (Globals.IsTrialMode()||Globals.IsLinux()) {
				wasTrialMode = true;
			} 
			if (wasTrialMode) 
			{
				// Norvitia Purchase
				SceneMain.Instance.TheMessageBoxBehaviour.Show (MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText ("thanks for your purchase trial"), Globals.TextManager.GetText("ok"), string.Empty, string.Empty, MessageBoxPurchasedReply);
			} else 
			{
				// Official Purchase
				SceneMain.Instance.TheMessageBoxBehaviour.Show (MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText ("thanks for your purchase").Replace("#", fromBoardNum + "-" + toBoardNum), Globals.TextManager.GetText("ok"), string.Empty, string.Empty, MessageBoxPurchasedReply);
			}
			
			// The purchase sound and the analytics event, which logs GetTodaysDateAsInt() minus
			// the stored install date, run only for new purchases.
			SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundBuy);
			
			// Log estimated days it took to convert
			SceneMain.Instance.AnalyticsLogEventWithParameters("Purchase After Days", "Days", Globals.GetTodaysDateAsInt() - Globals.TheOptions.InstallDate);
		}
		else if (IsActive)
		{
			// Restores show no message; an open panel is hidden almost at once.
			Hide(.01f, true);
		}
	}
	
	// Pre: None
	// Post: None
    public void UnlockPurchase(string pack)
    {
		// Only 'pack1' or 'pack2' sets a flag; any other name still saves but unlocks nothing.
		if (pack.CompareTo("pack1") == 0)
		{
			Globals.TheOptions.KulKar = true;
		}
		if (pack.CompareTo("pack2") == 0)
		{
			Globals.TheOptions.KulKar2 = true;
		}
		
		Globals.TheSavegame.Save(false, true);
		
		if (!Globals.IsTrialMode())
		{
			// Outside trial mode the board group list is forced to set up again after the unlock.
			SceneMain.Instance.TheBoardGroupList.ForceSetup();	
		}
    }
	
	// Pre: None
	// Post: None
	public void FinishThePurchase()
	{
		StopWaiting();
        if (didFinishPurchase)
        {
            didFinishPurchase = false;
        }
        // Clearing this lets PurchasePremium start another purchase.
        attemptingPurchase = false;
	}
	
	// Pre: None
	// Post: None
	public void PurchasePremium(string pack)
	{
		// With no network reachability the purchase is refused with a message, and no waiting
		// state starts.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,  Globals.TextManager.GetText("internet unavailable"), Globals.TextManager.GetText("OK"), string.Empty, string.Empty, null);
		}
		else
		{
			// Repeat taps while a purchase is pending are ignored.
			if (!attemptingPurchase)
			{
				UnityEngine.Debug.Log("Attempting purchase.");
				attemptingPurchase = true;
				StartWaiting(Globals.TextManager.GetText("please wait"));
				NorvitiaIapSystem.Instance.BuyItem(pack);
			}
		}
	}
	
	// Pre: None
	// Post: None
	public void MessageBoxPurchasedReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		Hide(.01f, true);
	}

	private void Update()
	{	
		if (RotatingWaiting)
		{
			if (TransformSpriteWaiting != null)
			{
				// One full turn per second about the negative z axis, scaled by frame time.
				TransformSpriteWaiting.Rotate(-Vector3.forward * 360 * Time.deltaTime);
			}
		}
	}
	
	// Pre: None
	// Post: None
	public void MessageBoxKeyReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		// Only CONFIRM is handled; every other result does nothing.
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			// The entered text is checked by CutVerticalPlane; on success it is stored as the
			// registration key, and both the demo timer and the expiry flag are cleared.
			if (Globals.CutVerticalPlane(SceneMain.Instance.TheMessageBoxBehaviour.TextInput.Text))
			{
				Globals.DemoTimer = null;
				Globals.TheOptions.RegistrationKey = SceneMain.Instance.TheMessageBoxBehaviour.TextInput.Text;
				Globals.TheOptions.HasExpired = false;
				
				// Both packs go through the restore path, so neither shows its own thanks box and
				// a single shared message follows.
				PurchaseWasSuccessful(true, "pack1");
				PurchaseWasSuccessful(true, "pack2");
				
				SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("thanks for your purchase trial"), Globals.TextManager.GetText("ok"), string.Empty, string.Empty, null);
				SceneMain.Instance.TheBoardGroupList.Activate(.01f);
			}
			else
			{
				SceneMain.Instance.TheMessageBoxBehaviour.Show (MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("KEY WRONG"), Globals.TextManager.GetText("OK"), string.Empty, string.Empty, null);	
			}
		}
	}
	
	// Pre: None
	// Post: None
	private void NorvitiaBuy()
	{
		// Opens the same page as ButtonCheckOut, without the demo check.
		Application.OpenURL("http://www.mahjong-studio.example/mahjong/?" + NorvitiaPlatform.platformType.ToString().ToLower());
	}
	
	// Pre: None
	// Post: None
	private void NorvitiaRestore()
	{
		// Asks for a key in a KEY message box and passes the answer to MessageBoxKeyReply.
		SceneMain.Instance.TheMessageBoxBehaviour.Show (MessageBoxBehaviour.MSGBOX_TYPE.KEY, Globals.TextManager.GetText("ENTER KEY"), Globals.TextManager.GetText("OK"), Globals.TextManager.GetText("CANCEL"), string.Empty, MessageBoxKeyReply);
	}
}
