/*
 * Runs once at startup: picks the 2x or 4x sprite platform from screen height and texture limits,
 * creates the global managers, then loads SceneMain asynchronously. Non-portal builds show a
 * loading sprite and start the load straight from Start. Portal builds instead scan the data
 * folder for numbered logo images and show each with a fade-in, hold and fade-out timer drawn in
 * OnGUI, advancing when the timer ends or on a click, Escape or Return, and load SceneMain after
 * the last. Awake skips all of this if init already ran or SceneMain is the loaded level.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class SceneLoad : MonoBehaviour 
{
    private const string LOGO_PATH = "/Data/Logos/";
    private const string LOGO_PATH_PREFIX = "logo-";

    /// <summary>
    /// Seconds for a logo's fade-in, hold and fade-out; kTimer phases 0, 1 and 2 follow this order
    /// in OnGUI.
    /// </summary>
    private const float FADE_PHASE_1 = 1.75f;
    private const float FADE_PHASE_2 = 0.75f;
    private const float FADE_PHASE_3 = 1.5f;

	public GameObject PrefabSpriteLoad;

	public Camera CameraGame;
	public tk2dCamera tk2dCameraGame;
	public Transform TransformAnchor;

	public GameObject PrefabPlatformAmazon;
	public GameObject PrefabPlatformSamsung;
	public GameObject PrefabPlatformGooglePlay;
	public GameObject PrefabPlatformiOS;
	public GameObject PrefabPlatformNook;
	public GameObject PrefabPlatformMacAppStore;
	public GameObject PrefabPlatformKongregate;
	public GameObject PrefabPlatformChromeWebStore;
	public GameObject PrefabPlatformBlackberry;
	public GameObject PrefabPlatformWindowsStore;
	public GameObject PrefabPlatformWindowsPhone;
	public GameObject PrefabPlatformWeb;
	public GameObject PrefabPlatformCasualPortal;
	public GameObject PrefabPlatformPc;
	public GameObject PrefabPlatformFacebook;
	public GameObject PrefabPlatformLinux;

	/// <summary>
	/// When Awake returns early this is true and isPortalBuild stays false, so
	/// OnHdDownloadCompleted starts no load and shows no logos.
	/// </summary>
	private bool dontStart;
    private bool isPortalBuild;
    public Texture blackTexture;

    private int logoIndex;
    private Texture2D currentLogo;
    private WWW logoWww;
    private kTimer fadeTimer;
    private bool hasResetInput;
    private List<LogoPart> logoList = new List<LogoPart>();

	private void Awake()
	{
        if(Globals.HasRunInit || Application.loadedLevelName == "SceneMain")
		{
			dontStart = true;
			return;
		}
		
		Globals.TheSceneLoad = this;

		Application.runInBackground = false;
		
		string platform = "2x";
		try
		{
			// A 1920x1080 screen on hardware with an 8192 texture limit passes both tests and gets
			// 4x; a 720-pixel-tall screen stays at 2x, as does any exception here.
			if(CameraGame.pixelHeight >= 1080f && SystemInfo.maxTextureSize >= 4096)
			{
				platform = "4x";
				Globals.Is4x = true;
			}
		}
		catch(Exception)
		{
		}
		tk2dSystem.CurrentPlatform = platform;

		Globals.SetGameResolutionScale(CameraGame, tk2dCameraGame);

        this.isPortalBuild = Globals.IsPortalBuild();

        if(!isPortalBuild) {
		    GameObject spriteLoad = GameObject.Instantiate(PrefabSpriteLoad, Vector3.zero, Quaternion.identity) as GameObject;
		    spriteLoad.transform.parent = TransformAnchor;
		    spriteLoad.transform.localPosition = Vector3.zero;
        }
        else
        {
            this.ScanForLogos();
        }

		this.Init();
	}

	public void Init()
	{
		// Keeps the globals from being created twice if Init is reached again.
		if(Globals.HasRunInit)
		{
			return;
		}
		
		Globals.HasRunInit = true;
		
		Globals.TextManager = new TextManager();
		Globals.TextManager.Refresh();
		Globals.ReplacePcBuildText();
		
		// Existing instances are kept; only missing ones are created.
		if(Globals.TheOptions == null)
		{
			Globals.TheOptions = new Options();
		}
		
		if(Globals.TheGoalManager == null)
		{
			Globals.TheGoalManager = new GoalManager();
		}
		
		if(Globals.ThePlatform == null)
		{
			Globals.ThePlatform = new NorvitiaPlatform();
		}
	}

	private void StartScene()
	{
		OnHdDownloadCompleted();
	}

	private void OnHdDownloadCompleted()
	{
        if(!this.dontStart && !this.isPortalBuild){
            Application.LoadLevelAsync("SceneMain");
        }
        else if(this.isPortalBuild)
        {
            // show the first logo, all other subsequent show as requested
            Invoke("NextLogo", 0.5f);
        }
	}

	private void OnHdDownloadError(string error)
	{
		OnHdDownloadCompleted();
	}

	private void Start()
	{
		StartScene();
	}

    public void OnGUI()
    {
        if(!this.isPortalBuild){
            return;
        }


        if (currentLogo != null)
        {
            // Scales the logo to the full screen height keeping its aspect and centres it; a
            // 1000x500 logo on a 1920x1080 screen gives w = 2160 and x = -120.
            float w = this.currentLogo.width * ((float)Screen.height / (float)this.currentLogo.height);

            GUI.DrawTexture(new Rect((Screen.width - w) / 2, 0, w, Screen.height), this.currentLogo);
        }

        if (fadeTimer != null)
        {
            var old = GUI.color;
            switch (fadeTimer.currentPhase)
            {
                // The black overlay's alpha follows the timer: inverse percentage in the fade-in
                // phase, clear during the hold, percentage during the fade-out.
                case 0: GUI.color = new Color(0, 0, 0, this.fadeTimer.GetPercentageInv()); break;
                case 1: GUI.color = new Color(0, 0, 0, 0f); break;
                case 2: GUI.color = new Color(0, 0, 0, this.fadeTimer.GetPercentage()); break;
            }
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.blackTexture);
            GUI.color = old;
        }
    }

    public void Update()
    {
        // Don't try to process anything if we aren't showing any logos.
        if (!this.isPortalBuild)
        {
            return;
        }

        // Reset input axis to stop startup popup from happening. Only when a click is input!
        if (!hasResetInput && Input.GetMouseButtonDown(0))
        {
            Input.ResetInputAxes();
            hasResetInput = true;
        }

        // The previous logo stays drawn until the new file has finished loading.
        if (logoWww != null && logoWww.isDone)
        {
            this.currentLogo = logoWww.texture;
            logoWww = null;
        }

        if(fadeTimer != null)
        {
            this.fadeTimer.Update();

            // Allow for clicking through logos faster.
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return))
            {
                this.NextLogo();
            }

            // Checked again because NextLogo above may have cleared the timer after the last logo.
            if (fadeTimer != null && fadeTimer.IsFinished())
            {
                this.NextLogo();
            }
        }
    }

    private void NextLogo()
    {
        // no more logos
        if (logoList.Count == 0 || logoIndex >= logoList.Count)
        {
            // time to go to the next scene!
            this.fadeTimer = null;
            this.currentLogo = null;
            // With no logos found this runs on the first call, so an empty folder goes straight to
            // SceneMain.
            Application.LoadLevelAsync("SceneMain");
            return;
        }

        // go to the next logo and fade in
        var logo = this.logoList[this.logoIndex];
        // Read from a local file in the background; Update takes the texture once it is in.
        this.logoWww = new WWW("file:///" + logo.imageFile);

        this.fadeTimer = new kTimer();
        this.fadeTimer.Start(new float[3] { FADE_PHASE_1, FADE_PHASE_2, FADE_PHASE_3 });

        // Advanced after starting the load, so it always points at the logo to show next.
        logoIndex++;
    }

    /// <summary>
    /// Compile a list of paths to logo files.
    /// </summary>
    private void ScanForLogos()
    {
        int scanCount = 0;

        bool loopEnd = false;
        // Tries logo-0, logo-1 and so on, stopping at the first number with neither a .png nor a
        // .jpg; .png wins when both exist.
        while (loopEnd == false)
        {
            LogoPart newLogo = new LogoPart();
            loopEnd = true;

            // This adds "/Data" before LOGO_PATH, so the path is dataPath followed by
            // "/Data/Data/Logos/logo-0" for the first pass.
            string logoPathPrefix = Application.dataPath + "/Data" + LOGO_PATH + LOGO_PATH_PREFIX + scanCount.ToString();
            if (File.Exists(logoPathPrefix + ".png"))
            {
                loopEnd = false;
                newLogo.imageFile = logoPathPrefix + ".png";
            }
            else if (File.Exists(logoPathPrefix + ".jpg"))
            {
                loopEnd = false;
                newLogo.imageFile = logoPathPrefix + ".jpg";
            }

            // add to list
            if (newLogo.imageFile != string.Empty)
            {
                logoList.Add(newLogo);
            }

            scanCount++;
        }
    }
}

/// <summary>
/// Holds the full path of one logo image; it stays empty when no file was found.
/// </summary>
public class LogoPart
{
    public string imageFile = string.Empty;
}
