/*
 * Sets up platform services for the build target held in the static platformType. The constructor
 * chooses an init by platform group. Most PC-like and other targets instantiate a matching prefab
 * from Globals.TheSceneLoad and keep its platform component. After that the constructor hands
 * itself to the IAP system. Purchase, restore and event calls are then forwarded to the kept
 * component. The iOS and Android inits create none, so platformBehaviour stays null on those
 * targets. Achievements are reported to Game Center only for MacAppStore, and each achievement not
 * yet obtained is logged to analytics on every platform.
 */
using System;
using UnityEngine;

public class NorvitiaPlatform
{
	public NorvitiaPlatform()
	{
		// platformType is static and defaults to PC, so it must be set before the constructor runs
		// to pick any other target.
		switch (platformType)
		{
		case PlatformType.iOS:
			this.InitIOS();
			break;
		case PlatformType.GooglePlay:
		case PlatformType.Amazon:
		case PlatformType.Samsung:
		case PlatformType.Nook:
			this.InitAndroid();
			break;
		case PlatformType.PC:
		case PlatformType.MacAppStore:
		case PlatformType.Kongregate:
		case PlatformType.ChromeWebStore:
		case PlatformType.WindowsStore:
		case PlatformType.Web:
		case PlatformType.CasualPortal:
		case PlatformType.Facebook:
		case PlatformType.Linux:
			this.InitPC();
			break;
		case PlatformType.Blackberry:
		case PlatformType.WindowsPhone:
			this.InitOther();
			break;
		// None only logs; no platform component is created.
		case PlatformType.None:
			Globals.Log("Wrong NorvitiaPlatform type.");
			break;
		}
		this.OnApplicationStart();
		// Setup runs after the init, when platformBehaviour has already been set or left null.
		NorvitiaIapSystem.Instance.Setup(this);
	}

	private void InitIOS()
	{
	}

	private void InitAndroid()
	{
	}

	private void InitPC()
	{
		// The Mac App Store target is the only one here that also signs in to Game Center.
		if(platformType == PlatformType.MacAppStore)
		{
			GameObject gameObject = null;
			// A missing prefab leaves platformBehaviour null; the same pattern repeats for each
			// target below.
			if(Globals.TheSceneLoad.PrefabPlatformMacAppStore != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformMacAppStore) as GameObject;

			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformMacAppStoreBehaviour>();

			this.InitGameCenterOSX();
		}
		else if(platformType == PlatformType.PC)
		{
			GameObject gameObject = null;
			if(Globals.TheSceneLoad.PrefabPlatformPc != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformPc) as GameObject;

			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformPcBehaviour>();
		}
		else if(platformType == PlatformType.Linux)
		{
			GameObject gameObject = null;
			if(Globals.TheSceneLoad.PrefabPlatformLinux != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformLinux) as GameObject;
			
			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformLinuxBehaviour>();
		}
		else if(platformType == PlatformType.Kongregate)
		{
			GameObject gameObject = null;
			if(Globals.TheSceneLoad.PrefabPlatformKongregate != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformKongregate) as GameObject;

			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformKongregateBehaviour>();
		}
		else if(platformType == PlatformType.ChromeWebStore)
		{
			GameObject gameObject = null;
			if(Globals.TheSceneLoad.PrefabPlatformChromeWebStore != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformChromeWebStore) as GameObject;

			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformChromeWebStoreBehaviour>();
		}
		else if(platformType == PlatformType.WindowsStore)
		{
			GameObject gameObject = null;
			if(Globals.TheSceneLoad.PrefabPlatformWindowsStore != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformWindowsStore) as GameObject;

			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformWindowsStoreBehaviour>();
		}
		else if(platformType == PlatformType.Web)
		{
			GameObject gameObject = null;
			if(Globals.TheSceneLoad.PrefabPlatformWeb != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformWeb) as GameObject;

			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformWebBehaviour>();
		}
		else if(platformType == PlatformType.CasualPortal)
		{
			GameObject gameObject = null;
			if(Globals.TheSceneLoad.PrefabPlatformCasualPortal != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformCasualPortal) as GameObject;

			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformCasualPortalBehaviour>();
		}
		else if(platformType == PlatformType.Facebook)
		{
			GameObject gameObject = null;
			if(Globals.TheSceneLoad.PrefabPlatformFacebook != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformFacebook) as GameObject;

			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformFacebookBehaviour>();
		}

	}

	private void InitOther()
	{
		if(platformType == PlatformType.Blackberry)
		{
			GameObject gameObject = null;
			if(Globals.TheSceneLoad.PrefabPlatformBlackberry != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformBlackberry) as GameObject;

			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformBlackberryBehaviour>();
		}
		else if(platformType == PlatformType.WindowsPhone)
		{
			GameObject gameObject = null;
			if(Globals.TheSceneLoad.PrefabPlatformWindowsPhone != null)
				gameObject = UnityEngine.Object.Instantiate(Globals.TheSceneLoad.PrefabPlatformWindowsPhone) as GameObject;
			
			if(gameObject != null)
				this.platformBehaviour = gameObject.GetComponent<PlatformWindowsPhoneBehaviour>();
		}
	}

	public void InitGameCenterIOS()
	{

	}

	private void InitGameCenterOSX()
	{
		// Game Center sign-in is skipped when Globals.HasBelowMountainLion() returns true.
		if (!Globals.HasBelowMountainLion())
		{
			GameCenterBinding.authenticateLocalPlayer();
		}
	}

	public void OnApplicationStart()
	{
	}

	public void StartIAPurchase(string id)
	{
		this.platformBehaviour.StartIAPurchase(id);
	}

	public void EnablePaymentEvents()
	{
		try
		{
			// Only this forwarding method checks for a missing platform component and swallows
			// exceptions.
			if (this.platformBehaviour != null)
				this.platformBehaviour.EnableIAPEvents();
		}
		catch (System.Exception)
		{
			
		}
	}

	public void DisablePaymentEvents()
	{
		this.platformBehaviour.DisableIAPEvents();
	}

	public void RestorePurchases()
	{
		this.platformBehaviour.RestorePurchases();
	}

	public void ReportAchievement(Goal theGoal, int percentComplete)
	{
		// SPECIAL goals are skipped entirely: no Game Center report and no analytics event.
		if (theGoal.GoalProgress == Goal.GOAL_PROGRESS.SPECIAL)
			return;

		if (!Globals.HasBelowMountainLion() && platformType == PlatformType.MacAppStore)
		{
			if (GameCenterBinding.isPlayerAuthenticated())
			{
				// The Game Center ID is the goal ID with the prefix, e.g. ID "win10" becomes
				// "grp.mse.win10".
				GameCenterBinding.reportAchievement("grp.mse." + theGoal.ID, percentComplete);
			}
		}

		// Analytics are logged only while the goal is not yet obtained, on any platform.
		if (!theGoal.Obtained)
			SceneMain.Instance.AnalyticsLogEvent("Got Achievement - " + theGoal.ID);
	}

	public void AmazonGameCircleServiceReadyHandler()
	{
		Debug.Log("AmazonGameCircleServiceReadyHandler");
		// Set by the GameCircle ready and not-ready handlers; it is read nowhere in this class.
		isGameCircleReady = true;
	}

	public void AmazonGameCircleServiceNotReadyHandler(string error)
	{
		Debug.Log("AmazonGameCircleServiceNotReadyHandler: " + error);
		isGameCircleReady = false;
	}

	public NorvitiaPlatformMonobehaviour GetPlatformBehaviour()
	{
		return this.platformBehaviour;
	}

	public static PlatformType platformType = PlatformType.PC;

	public static RegistrationType registrationType;

	private NorvitiaPlatformMonobehaviour platformBehaviour;

	public static bool hasAuthenticatedGameService;

	public static bool isGameCircleReady;

	public enum PlatformType
	{
		iOS,
		GooglePlay,
		Amazon,
		Samsung,
		Nook,
		PC,
		MacAppStore,
		Kongregate,
		ChromeWebStore,
		Blackberry,
		WindowsStore,
		WindowsPhone,
		Web,
		CasualPortal,
		Facebook,
		Linux,
		/// <summary>
		/// None sits at 100, apart from the real targets, which run from 0 upward.
		/// </summary>
		None = 100
	}

	public enum RegistrationType
	{
		Free,
		Demo,
		Full,
		Trial,
		None = 100
	}
}
