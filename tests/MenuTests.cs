// The menus' jobs through the game as the host runs it (start, options, upgrade, friends, profiles, message
// boxes, panels, exit, Kongregate, portal logos) and the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using P = NorvitiaPlatform.PlatformType;
using R = NorvitiaPlatform.RegistrationType;

public class MenuTests : IDisposable
{
	/// <summary>
	/// Captures everything the game prints to the console, so tests can check the OpenURL,
	/// ExternalEval, ExternalCall and Quit lines the host writes there.
	/// </summary>
	readonly StringWriter printed = new StringWriter();
	/// <summary>
	/// Kept from before the redirect in the constructor, so Dispose can put the real console back.
	/// </summary>
	readonly TextWriter stdout = Console.Out;
	/// <summary>
	/// Read at construction, before PortalShowsItsLogosBeforeTheMainScene points it at a temporary
	/// folder, so Dispose can restore it.
	/// </summary>
	readonly string dataPath = Application.dataPath;

	public MenuTests()
	{
		// Console output is redirected for every test, because several assertions search the
		// printed text.
		Console.SetOut(printed);
		// The FB invites and friends are static and outlive a test, so each test starts with no
		// invites and an empty friend list.
		FB.Invites.Clear();
		FB.SetFriendsForTest(new List<FB.Friend>());
	}

	/// <summary>
	/// Undoes the static settings that single tests change, while each Game's own Dispose resets
	/// the engine and deletes its save folder.
	/// </summary>
	public void Dispose()
	{
		Console.SetOut(stdout);
		// The options test turns fullscreen on through its checkbox, and the value would otherwise
		// carry into the next test.
		Screen.fullScreen = false;
		Application.dataPath = dataPath;
		// The store test sets pack2 to one purchase; both packs go back to zero so every store
		// test starts unpaid.
		Unibiller.SetPurchaseCountForTest("pack1", 0);
		Unibiller.SetPurchaseCountForTest("pack2", 0);
	}

	// the tutorial's board played out, so the menu button shows
	static Game Started(P platform, R registration = R.Free)
	{
		// PlayOut with its default of 100 matches stops as soon as no two free tiles share a face,
		// so the tutorial board ends and the menu button becomes available.
		return new Game(platform, registration).PlayOut();
	}

	// commands that must all be taken (Run answers nothing)
	static void Do(Game g, params string[] lines)
	{
		// Run joins each answer with a newline and trims them, so an empty result means every
		// command answered nothing.
		Assert.Equal(string.Empty, g.Run(lines));
	}

	/// <summary>
	/// Read through SceneMain.Instance, so it always refers to the scene of the Game started most
	/// recently.
	/// </summary>
	static MessageBoxBehaviour Box { get { return SceneMain.Instance.TheMessageBoxBehaviour; } }

	/// <summary>
	/// Looks up the text in the current language, so after a language change it returns that
	/// language's wording.
	/// </summary>
	static string Text(string key) { return Globals.TextManager.GetText(key); }

	[Fact]
	public void StartLoadsSceneMainAfterSceneLoad()
	{
		using Game g = new Game(P.PC);
		// No wait is run, so starting a PC game is expected to pass SceneLoad and reach SceneMain
		// within the constructor.
		Assert.Equal("SceneMain", Application.loadedLevelName);
		string screen = g.Show();
		Assert.DoesNotContain("SceneLoad", screen);
		Assert.Contains("Click two matching free tiles", screen);
		Assert.Contains("<ScBackground-01>", screen);
		// A first start has no saved board, so the board in play is the tutorial's.
		Assert.Equal(SceneMain.Instance.TheBoardGroupList.TutorialBoardData, SceneMain.Instance.TheBoard.CurrentBoardData);
	}

	[Fact]
	public void OptionsSetVolumesTogglesAndFullscreenAndKeepThem()
	{
		using Game g = Started(P.PC);
		// The clock stays hidden until CheckboxTime is clicked below.
		Assert.False(SceneMain.Instance.TextTime.gameObject.activeSelf);
		// The assertions below expect the sound scroll of 0.03 to read back as a volume of 0,
		// while the music scroll of 0.8 is kept.
		Do(g, "click ButtonMenu", "click ButtonOptions", "scroll ScollBarMusic 0.8", "scroll ScollBarSound 0.03", "click CheckboxTime", "click CheckboxShadows", "click CheckboxFullscreen");
		Assert.Contains("(playing Music 0.80)", g.Show("MusicPlayer"));
		Assert.Equal(0f, Globals.TheOptions.SoundVolume);
		Assert.True(Screen.fullScreen);
		// The wait lets the panel finish hiding before the clock is checked.
		Do(g, "click ButtonClose", "wait 1");
		Assert.True(SceneMain.Instance.TextTime.gameObject.activeSelf);
		using Game h = g.Restart();
		// The comparison uses 3 decimal places, so a float stored near 0.8 still passes.
		Assert.Equal(0.8f, Globals.TheOptions.MusicVolume, 3);
		Assert.True(Globals.TheOptions.ShowTime);
		// Clicking CheckboxShadows above has turned DarkenLockedTiles off, and the restart keeps
		// that value.
		Assert.False(Globals.TheOptions.DarkenLockedTiles);
		Assert.Contains("(playing Music 0.80)", h.Show("MusicPlayer"));
	}

	[Fact]
	public void OptionsLanguageCyclesTheTexts()
	{
		using Game g = Started(P.PC);
		// One click from the first start's English moves to Finnish, which the label, the flag
		// sprite and the texts all follow.
		Do(g, "click ButtonMenu", "click ButtonOptions", "click ButtonLanguage");
		Assert.Contains("LabelButtonLanguage \"Suomi\"", g.Show("PanelRightOptions"));
		Assert.Contains("<flag-finnish>", g.Show("SpriteFlag"));
		Assert.Equal("finnish", Globals.TheOptions.Language);
		Assert.StartsWith("Napsauta", Text("tutorial match"));
		List<string> names = new List<string> { Text("LANGUAGENAME") };
		// With the Finnish name already in the list, 14 more clicks make 15 names. Fifteen
		// distinct names ending on English means the cycle holds 15 languages and wraps back to
		// the start.
		for (int i = 0; i < 14; i++)
		{
			Do(g, "click ButtonLanguage");
			names.Add(Text("LANGUAGENAME"));
		}
		Assert.Equal(15, names.Distinct().Count());
		// Index 10 is the 11th click from English.
		Assert.Equal("Svenska", names[10]);
		Assert.Equal("中文", names[11]);
		Assert.Equal("English", names.Last());
		Assert.Contains("LabelButtonLanguage \"English\"", g.Show("PanelRightOptions"));
	}

	[Fact]
	public void OptionsChooseBackgroundsAndTilesetsWithThePremiumCheck()
	{
		using Game g = Started(P.PC);
		// Background 04 is premium, so without KulKar2 the click opens a message box instead of
		// changing the background.
		Do(g, "click ButtonMenu", "click ButtonOptions", "click ScBackground-04");
		Assert.Equal(Text("background premium"), Box.LabelMessage.text);
		Do(g, "click PanelMessageBox/ButtonOK", "wait 1");
		// After OK the background is still 01, and the upgrade panel is showing.
		Assert.Contains("<ScBackground-01>", g.Show("SpriteBackground"));
		Assert.Equal(NorvitiaPanel.PANEL_STATE.SHOWING, SceneMain.Instance.TheUpgradeBehaviour.PanelState);
		// Background 02 needs no premium check and is taken at once.
		Do(g, "click ButtonOptions", "click ScBackground-02", "wait 1");
		Assert.Contains("<ScBackground-02>", g.Show("SpriteBackground"));
		// Opens a board from group 1 so there are tiles whose sprites show the tileset.
		Do(g, "click ButtonMenu", "click ButtonBoards", "click PanelRightBoardsGroups/Item-001", "click PanelRightBoards/Item-000");
		Do(g, "click ButtonMenu", "click ButtonOptions", "click modern", "wait 1");
		Assert.Equal("modern", Globals.TheOptions.Tileset);
		// A tile's sprite path begins with the tileset folder, which is how the switch is seen.
		Assert.Matches("^Tile-000 <ScTileset-modern/tile-", g.Show("Board/Tile-000"));
		Do(g, "click ButtonMenu", "click ButtonOptions", "click classic", "wait 1");
		Assert.Matches("^Tile-000 <ScTileset-classic/tile-", g.Show("Board/Tile-000"));
		Do(g, "click ButtonMenu", "click ButtonOptions", "click modern", "wait 1");
		// With KulKar2 set directly, the premium background below is expected to be taken with no
		// message box.
		Globals.TheOptions.KulKar2 = true;
		Do(g, "click ButtonMenu", "click ButtonOptions", "click ScBackground-04", "wait 1");
		Assert.False(Box.IsActive);
		Assert.Contains("<ScBackground-04>", g.Show("SpriteBackground"));
		using Game h = g.Restart();
		// The background and tileset are read back from the saves after the restart.
		Assert.Contains("<ScBackground-04>", h.Show("SpriteBackground"));
		Assert.Equal("modern", Globals.TheOptions.Tileset);
	}

	[Fact]
	public void ResetBoardsAsksInAMessageBoxFirst()
	{
		using Game g = Started(P.PC);
		// The first board is marked completed by hand, so that the reset has something to undo.
		BoardData b = SceneMain.Instance.TheBoardGroupList.ListAllBoardDataItems[0];
		b.Completed = true;
		b.CompletedTime = 30;
		Do(g, "click ButtonMenu", "click ButtonOptions", "click ButtonResetBoards");
		// Show prints labels as name followed by the quoted text.
		Assert.Contains("LabelMessage \"" + Text("RESET BOARDS MESSAGE") + "\"", g.Show("PanelMessageBox"));
		Assert.Contains("LabelButtonCancel \"No\"", g.Show("PanelMessageBox"));
		Do(g, "click ButtonCancel");
		Assert.True(b.Completed);
		// Once it is cancelled, the message box is hidden and Show returns nothing for it.
		Assert.Equal("", g.Show("PanelMessageBox"));
		Do(g, "click ButtonResetBoards", "click ButtonConfirm");
		Assert.False(b.Completed);
		// After a reset a board has no completion time, shown as -1.
		Assert.Equal(-1, b.CompletedTime);
		Assert.False(Box.IsActive);
	}

	[Fact]
	public void UpgradeOnAStoreShowsPricesAndThePurchaseFails()
	{
		using Game g = Started(P.GooglePlay);
		Do(g, "click ButtonMenu", "click ButtonUpgrade", "wait 1");
		string panel = g.Show("PanelRightUpgrade");
		// A store platform shows per-pack prices and descriptions. With the purchase counts at
		// zero, buying ends in the failure message.
		Assert.Contains("LabelPack1Button \"Buy $2.99\"", panel);
		Assert.Contains("LabelPack2Header \"Pack #2\"", panel);
		Assert.Contains("LabelPack1Description \"200 new boards\"", panel);
		Do(g, "click ButtonBuyPack1");
		Assert.Equal(Text("purchase failed"), Box.LabelMessage.text);
		Assert.False(Globals.TheOptions.KulKar);
		Do(g, "click PanelMessageBox/ButtonOK", "click ButtonRestore");
		Assert.Equal(Text("restore none"), Box.LabelMessage.text);
		Do(g, "click PanelMessageBox/ButtonOK");
		Assert.False(Globals.TheOptions.KulKar || Globals.TheOptions.KulKar2);
		Assert.Contains("ButtonBuyPack1", g.Show("PanelRightUpgrade"));
	}

	[Fact]
	public void UpgradeOnPcOpensTheBuyLinkAndRefusesAWrongKey()
	{
		using Game g = Started(P.PC);
		Do(g, "click ButtonMenu", "click ButtonUpgrade", "wait 1");
		// PC shows one upgrade offer with a buy link instead of the store packs.
		Assert.Contains("Upgrade for $4.95 and get 850 more boards", g.Show("PanelRightUpgrade"));
		Do(g, "click NorvitiaBuy");
		// In this host Application.OpenURL prints its address rather than opening it.
		Assert.Contains("OpenURL: http://www.mahjong-studio.example/mahjong/?pc", printed.ToString());
		// The typed key is expected to be refused, leaving RegistrationKey empty.
		Do(g, "click NorvitiaRestore", "type kx56-0000-0099-00zz", "key Return", "wait 0.1");
		Assert.Equal(Text("KEY WRONG"), Box.LabelMessage.text);
		Assert.Equal("", Globals.TheOptions.RegistrationKey);
		Assert.False(Globals.TheOptions.KulKar);
	}

	[Fact]
	public void TrialCountsDownThenNagsUntilAKey()
	{
		using Game g = Started(P.PC, R.Trial);
		// Saving writes DemoTimeLeft so it can be read. The range leaves room for the time spent
		// in PlayOut's waits besides these 5 seconds.
		Do(g, "wait 5");
		Globals.TheSavegame.Save();
		Assert.InRange(Globals.TheOptions.DemoTimeLeft, 3500f, 3595f);
		// The timer is dropped and one second is left, so the restarted game starts with almost no
		// trial time.
		Globals.DemoTimer = null;
		Globals.TheOptions.DemoTimeLeft = 1;
		using Game h = g.Restart();
		// Right after the restart the second has not run out, so the upgrade panel is not up yet.
		Assert.False(SceneMain.Instance.TheUpgradeBehaviour.IsActive);
		// Waiting 2 seconds exceeds the one second left, so the trial expires.
		Do(h, "wait 2");
		Assert.True(Globals.TheOptions.HasExpired);
		Assert.True(SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag());
		// Continue hides options, but the assertions show the nag stays while the trial has
		// expired.
		Do(h, "click ButtonOptions", "click ButtonContinue", "wait 1");
		Assert.Equal(NorvitiaPanel.PANEL_STATE.HIDING, SceneMain.Instance.TheOptionsBehaviour.PanelState);
		Assert.True(SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag());
		using Game k = h.Restart();
		// Expiry is saved, so the nag returns on the next start.
		Assert.True(SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag());
	}

	[Fact]
	public void FriendsSignInListsFriendsByStarsAndInvites()
	{
		using Game g = Started(P.GooglePlay);
		Do(g, "click ButtonMenu", "click ButtonFriends", "wait 1");
		Assert.Contains("ButtonLogin", g.Show("PanelRightFriends"));
		// The friends are set after the login button shows. Their stars are 5, 9 and 5.
		FB.SetFriendsForTest(new List<FB.Friend> { new FB.Friend { name = "Bob", stars = 5 },
			new FB.Friend { name = "Ann", stars = 9 }, new FB.Friend { name = "Cid", stars = 5 } });
		Do(g, "click ButtonLogin", "wait 1");
		Assert.NotEqual("", FB.AccessToken);
		string list = g.Show("ListParent");
		Assert.DoesNotContain("ButtonLogin", g.Show("PanelRightFriends"));
		// Friends are sorted by stars, highest first, and friends with equal stars share a rank.
		// [^F]* keeps each pattern from running into the next Friend item.
		Assert.Matches("Friend-000[^F]*\"Ann\"[^F]*\"1\\.\"[^F]*\"9\"", list);
		Assert.Matches("Friend-001[^F]*\"Bob\"[^F]*\"2\\.\"", list);
		Assert.Matches("Friend-002[^F]*\"Cid\"[^F]*\"2\\.\"", list);
		Do(g, "click InviteFriendItem");
		// Assert.Single returns the only invite sent, which must be the invite text.
		Assert.Equal(Text("FACEBOOK INVITE"), Assert.Single(FB.Invites));
	}

	[Fact]
	public void ProfilesAddRenameSwitchAndDeletePlayers()
	{
		using Game g = Started(P.CasualPortal);
		// a match on board 1; the new player has no board in play: the startup panel
		Do(g, "click ButtonMenu", "click ButtonBoards", "click PanelRightBoardsGroups/Item-001", "click PanelRightBoards/Item-000");
		// Exactly one match is played, which leaves 34 tiles for the check after switching back.
		g.PlayOut(1);
		Do(g, "click ButtonMenu", "click ButtonPlayers", "click ButtonNew", "type Anna", "key Return", "wait 0.1");
		// A new player is selected at once. Show indents child items under their parent.
		Assert.Contains("RadioPlayer2 [x]\n      LabelPlayer2 \"Anna\"", g.Show("PanelProfiles"));
		Do(g, "click PanelProfiles/ButtonOK", "wait 0.1");
		// Players count from zero, so the second player is 1.
		Assert.Equal(1, Globals.TheSavegame.CurrentPlayer);
		Assert.Equal(0, Globals.TheOptions.StarsCount);
		Assert.Contains("LabelMessage", g.Show("PanelRightStartup"));
		Assert.Equal("", g.Show("Board"));
		Do(g, "click ButtonPlayers", "click ButtonRename", "type Bea", "key Return", "wait 0.1");
		Assert.Contains("LabelPlayer2 \"Bea\"", g.Show("PanelProfiles"));
		Do(g, "click RadioPlayer1", "click PanelProfiles/ButtonOK", "wait 0.1");
		Assert.Equal(0, Globals.TheSavegame.CurrentPlayer);
		// The first player's 3 stars come from the tutorial board played out by Started.
		Assert.Equal(3, Globals.TheOptions.StarsCount);
		// the first player's board with the match is back
		Assert.Equal(34, Regex.Matches(g.Show("Board"), "Tile-").Count);
		Assert.Equal("", g.Show("PanelRightStartup"));
		Do(g, "click ButtonMenu", "click ButtonPlayers", "click RadioPlayer2", "click ButtonDelete");
		// The % in the text is replaced by the player's name.
		Assert.Equal(Text("DELETE PLAYER").Replace("%", "Bea"), Box.LabelMessage.text);
		Do(g, "click ButtonConfirm");
		Assert.DoesNotContain("RadioPlayer2", g.Show("PanelProfiles"));
		Assert.Equal(0, Globals.TheSavegame.CurrentPlayer);
	}

	[Fact]
	public void CreditsHelpAndMoreGamesPanelsOpenFromOptions()
	{
		using Game g = Started(P.PC);
		Do(g, "click ButtonMenu", "click ButtonOptions", "click ButtonCredits", "wait 0.5");
		// Show escapes newlines as \n, so the text is escaped the same way before comparing.
		Assert.Contains(Text("credits").Replace("\n", "\\n"), g.Show("PanelRightCredits"));
		Do(g, "click PanelRightCredits/ButtonBack", "click ButtonHelp", "wait 0.5");
		Assert.Contains(Text("help").Replace("\n", "\\n"), g.Show("PanelRightHelp"));
		Do(g, "click PanelRightHelp/ButtonBack", "click ButtonMoreGames", "wait 0.5");
		Assert.Contains(Text("more games message"), g.Show("PanelRightShareList"));
		Do(g, "click ButtonWebsite", "click PanelRightShareList/ButtonBack", "wait 0.5");
		Assert.Contains("OpenURL: " + Globals.WEBSITE, printed.ToString());
		// Back from the share list returns to the options panel, which is still showing.
		Assert.Equal(NorvitiaPanel.PANEL_STATE.SHOWING, SceneMain.Instance.TheOptionsBehaviour.PanelState);
		Assert.Equal("", g.Show("PanelRightShareList"));
	}

	[Fact]
	public void FpsLabelShowsTheFrameRate()
	{
		using Game g = new Game(P.PC);
		Do(g, "wait 1");
		// The expected rate is formatted with the current culture, so the decimal separator
		// matches the label's.
		Assert.Contains("TextFps \"" + 30f.ToString("f1") + "\"", g.Show("FpsLabel"));
	}

	[Fact]
	public void ExitButtonQuitsOnPcOnly()
	{
		// The block disposes the GooglePlay game, resetting the static engine, before the PC game
		// starts.
		using (Game m = Started(P.GooglePlay))
		{
			Do(m, "click ButtonMenu");
			Assert.DoesNotContain("ButtonExit", m.Show("PanelLeftGameMenu"));
		}
		using Game g = Started(P.PC);
		Do(g, "click ButtonMenu", "click ButtonExit");
		// Quitting sets Application.Quitting, and "Quit" is the last line printed.
		Assert.True(Application.Quitting);
		Assert.EndsWith("Quit", printed.ToString().Trim());
	}

	[Fact]
	public void ExitInATrialShowsTheNagFirst()
	{
		using Game g = Started(P.PC, R.Trial);
		// In a trial, Exit shows the nag instead of quitting; Continue then quits.
		Do(g, "click ButtonMenu", "click ButtonExit", "wait 0.5");
		Assert.False(Application.Quitting);
		Assert.True(SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag());
		Do(g, "click ButtonContinue");
		Assert.True(Application.Quitting);
	}

	[Fact]
	public void KongregateGetsTheStarsOnceItsApiIsLoaded()
	{
		// The flag is static, and an earlier test may have left it set.
		PlatformKongregateBehaviour.isKongregateReady = false;
		using Game g = new Game(P.Kongregate);
		Assert.Contains("ExternalEval: if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('PlatformKongregate(Clone)','OnKongregateAPILoaded');};", printed.ToString());
		// send delivers the message and its argument to the named object. Per the assertion, the
		// username is the second |-separated field.
		Do(g, "send PlatformKongregate(Clone) OnKongregateAPILoaded 42|anna|token");
		Assert.Equal("anna", PlatformKongregateBehaviour.username);
		g.PlayOut();
		Assert.Equal(3, Globals.TheOptions.StarsCount);
		// After the tutorial board the game has 3 stars, and it submits them to the API that was
		// loaded.
		Assert.Contains("ExternalCall: kongregate.stats.submit(Stars, 3)", printed.ToString());
	}

	[Fact]
	public void PortalShowsItsLogosBeforeTheMainScene()
	{
		// The folder holds three one-byte logo files. The test expects logo-0 and then logo-1 to
		// be shown.
		string logos = Path.Combine(Path.GetTempPath(), "mahjong-logos-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(logos + "/Data/Data/Logos");
		foreach (string f in new[] { "logo-0.png", "logo-1.jpg", "logo-3.png" })
			File.WriteAllBytes(logos + "/Data/Data/Logos/" + f, new byte[] { 1 });
		// dataPath is restored in Dispose, and the folder is deleted in the finally block.
		Application.dataPath = logos;
		try
		{
			using Game g = new Game(P.CasualPortal);
			// a logo is drawn once its file is read in the background
			g.Commands.RealTime = true;
			Do(g, "wait 0.1");
			Assert.Contains("SceneLoad logo logo-0.png", g.Show());
			Do(g, "wait 4");
			Assert.Contains("SceneLoad logo logo-1.jpg", g.Show());
			// Escape skips the remaining logos and goes straight to SceneMain.
			Do(g, "key Escape", "wait 0.1");
			Assert.Equal("SceneMain", Application.loadedLevelName);
			Assert.DoesNotContain("logo", g.Show());
		}
		finally
		{
			Directory.Delete(logos, true);
		}
	}

	// Rules

	[Fact]
	public void MessageBoxesQueueAndAnswerKeys()
	{
		using Game g = Started(P.PC);
		List<string> said = new List<string>();
		// Four boxes are queued, and only the first is shown until it is answered.
		Box.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, "one", "OK", "", "", r => said.Add("one " + r));
		Box.Show(MessageBoxBehaviour.MSGBOX_TYPE.TEXT, "two", "OK", "Cancel", "", r => said.Add("two " + r + " " + Box.TextInput.Text));
		Box.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, "three", "Yes", "No", "", r => said.Add("three " + r));
		Box.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, "four", "OK", "", "", r => said.Add("four " + r));
		Assert.Equal("one", Box.LabelMessage.text);
		// Return confirms an OK box.
		Do(g, "key Return", "wait 0.1");
		Assert.Equal("two", Box.LabelMessage.text);
		// Escape cancels the text box, and its callback still reads the typed "abc".
		Do(g, "type abc", "key Escape", "wait 0.1");
		Assert.Equal("three", Box.LabelMessage.text);
		// Per the next assertion, Return does not answer a YES_NO box.
		Do(g, "key Return", "wait 0.1");
		Assert.Equal("three", Box.LabelMessage.text);
		// ButtonBack answers CANCEL.
		Do(g, "click PanelMessageBox/ButtonBack");
		Assert.Equal("four", Box.LabelMessage.text);
		// KeypadEnter acts like Return.
		Do(g, "key KeypadEnter", "wait 0.1");
		Assert.Equal(new[] { "one CONFIRM", "two CANCEL abc", "three CANCEL", "four CONFIRM" }, said);
		Assert.False(Box.IsActive);
		Assert.Equal("", g.Show("PanelMessageBox"));
	}

	[Fact]
	public void ProfilesKeepOneToSixPlayersWithNames()
	{
		using Game g = Started(P.CasualPortal);
		// The only player cannot be deleted.
		Do(g, "click ButtonMenu", "click ButtonPlayers", "click ButtonDelete");
		Assert.Equal(Text("MUST HAVE ONE PLAYER"), Box.LabelMessage.text);
		Do(g, "click PanelMessageBox/ButtonOK", "click ButtonNew");
		// A name of only spaces counts as empty.
		Box.TextInput.Text = "   ";
		Do(g, "key Return", "wait 0.1");
		Assert.Equal(Text("NAME EMPTY"), Box.LabelMessage.text);
		// Pressing Return with no name typed is refused as empty.
		Do(g, "click PanelMessageBox/ButtonOK", "click ButtonRename", "key Return", "wait 0.1");
		Assert.Equal(Text("NAME EMPTY"), Box.LabelMessage.text);
		Do(g, "click PanelMessageBox/ButtonOK");
		Assert.Contains("LabelPlayer1 \"Player\"", g.Show("PanelProfiles"));
		// Players 2 through NUM_PROFILES are added. The assertion on P6 means the limit is 6.
		for (int i = 2; i <= ProfilesBehaviour.NUM_PROFILES; i++)
			Do(g, "click ButtonNew", "type P" + i, "key Return", "wait 0.1");
		Assert.Contains("RadioPlayer6 [x]\n      LabelPlayer6 \"P6\"", g.Show("PanelProfiles"));
		// A seventh player is refused.
		Do(g, "click ButtonNew");
		Assert.Equal(Text("TOO MANY PLAYERS"), Box.LabelMessage.text);
	}

	[Theory]
	[InlineData("KX56-0000-0099")]
	[InlineData("BLOCKED_REGISTRATION_KEY_PLACEHOLDER")]
	[InlineData("KX57-0000-0099-0000")]
	[InlineData("KX56-0000-0005-0000")]
	[InlineData("KX56-0000-00AB-0000")]
	public void KeyCheckRefusesKeys(string key)
	{
		// Each key in the data is expected to be refused by CutVerticalPlane.
		Assert.False(Globals.CutVerticalPlane(key));
	}

	[Fact]
	public void StoreAnswersUnpaidUnlessTheTestSetsAPurchase()
	{
		using Game g = Started(P.GooglePlay);
		// With purchase counts at zero, the store reports neither pack as bought.
		Assert.False(NorvitiaIapSystem.Instance.IsItemPurchased("pack1") || NorvitiaIapSystem.Instance.IsItemPurchased("pack2"));
		// With one pack2 purchase, restore sets only KulKar2, and only pack1 remains for sale.
		Unibiller.SetPurchaseCountForTest("pack2", 1);
		Do(g, "click ButtonMenu", "click ButtonUpgrade", "click ButtonRestore");
		Assert.False(Globals.TheOptions.KulKar);
		Assert.True(Globals.TheOptions.KulKar2);
		Assert.Contains(Text("restore complete"), g.Show("PanelMessageBox"));
		Do(g, "click PanelMessageBox/ButtonOK", "click ButtonUpgrade", "wait 0.5");
		Assert.Contains("ButtonBuyPack1", g.Show("PanelRightUpgrade"));
		Assert.DoesNotContain("ButtonBuyPack2", g.Show("PanelRightUpgrade"));
	}

	[Theory]
	[InlineData(P.PC, "Click two matching free tiles")]
	[InlineData(P.GooglePlay, "Tap two matching free tiles")]
	public void TextsAreFoundWithoutCaseAndPcSaysClick(P platform, string tutorial)
	{
		using Game g = new Game(platform);
		Assert.Contains(tutorial, g.Show("Tutorial"));
		// Per the test's name, keys are found without regard to case.
		Assert.Equal("OK", Text("ok"));
		Assert.Equal(Text("Background Premium"), Text("background premium"));
		// An unknown key returns the key itself, unless a fallback is given as below.
		Assert.Equal("no such key", Text("no such key"));
		Assert.Equal("", Globals.TextManager.GetText("no such key", ""));
	}
}
