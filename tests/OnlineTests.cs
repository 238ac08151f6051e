// Online jobs (feed, options and codes, promos, crash reports, asset bundles) and save and load, through the game
// as the host starts it; the servers they call are served here on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Platform = NorvitiaPlatform.PlatformType;

public class OnlineTests : IDisposable
{
	static readonly byte[] Png = Encoding.ASCII.GetBytes("png");
	readonly HttpListener listener = new HttpListener();
	readonly string url;
	readonly Dictionary<string, (int status, byte[] body, int delay)> files = new Dictionary<string, (int, byte[], int)>();
	readonly List<string> asked = new List<string>();
	readonly System.Reflection.FieldInfo[] options = typeof(OnlineOptions).GetFields();
	readonly object[] kept;
	readonly StringWriter console = new StringWriter();
	readonly TextWriter oldConsole = Console.Out;

	public OnlineTests()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(Serve);
		kept = Array.ConvertAll(options, f => f.GetValue(null));
		OnlineOptions.feedurl = OnlineOptions.assetbundleurl = url;
		Console.SetOut(console);
	}

	public void Dispose()
	{
		Console.SetOut(oldConsole);
		for (int i = 0; i < options.Length; i++)
			options[i].SetValue(null, kept[i]);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		listener.Close();
	}

	async Task Serve()
	{
		try
		{
			for (;;)
			{
				HttpListenerContext c = await listener.GetContextAsync();
				(int status, byte[] body, int delay) f;
				lock (asked)
				{
					asked.Add(c.Request.Url.AbsolutePath);
					if (!files.TryGetValue(c.Request.Url.AbsolutePath, out f))
						f = (404, new byte[0], 0);
				}
				_ = Task.Delay(f.delay).ContinueWith(t =>
				{
					c.Response.StatusCode = f.status;
					c.Response.OutputStream.Write(f.body);
					c.Response.Close();
				});
			}
		}
		catch (Exception)
		{
		}
	}

	// a file at a path under url (or a full url), with a status and a delay (ms)
	void Serve(string path, byte[] body, int status = 200, int delay = 0)
	{
		lock (asked)
			files[path.StartsWith("http") ? new Uri(path).AbsolutePath : "/" + path] = (status, body, delay);
	}

	void Serve(string path, string text, int status = 200)
	{
		Serve(path, Encoding.UTF8.GetBytes(text), status);
	}

	List<string> Asked()
	{
		lock (asked)
			return asked.ToList();
	}

	// runs frames, giving the downloads real time, until done (at most the given game time)
	static bool Until(Func<bool> done, float seconds = 30)
	{
		for (int i = 0; i < seconds / Commands.FRAME && !done(); i++)
		{
			Commands.Frames(Commands.FRAME, false);
			Thread.Sleep(5);
		}
		return done();
	}

	// runs the command lines; each must be taken without a word
	static void Do(Game g, params string[] lines)
	{
		foreach (string line in lines)
			Assert.Equal(string.Empty, g.Run(line));
	}

	// a downloaded feed or code file handed to NorvitiaNetwork, as its download does, then a second of frames
	static void Net(Game g, string method, string text)
	{
		typeof(NorvitiaNetwork).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(NorvitiaNetwork.Instance, new object[] { text });
		Do(g, "wait 1");
	}

	static void Settle(float seconds)
	{
		Until(() => false, seconds);
	}

	static string Decoded(string s)
	{
		return Norvitia.kEncryption.Decrypt(s, Savegame.ENCRYPT_KEY);
	}

	static string SaveFile(string name)
	{
		return Globals.TheSavegame.GetConfigFolder() + name;
	}

	// ---- online feed, options and codes

	[Fact]
	public void Feed_OptionsAndCodeComeFromTheServer()
	{
		Serve("mahjongsolitaireepic/android_feed.txt", "feed\n[options]\nshowrating=2\n[end]");
		Serve("mahjongsolitaireepic/android_code.txt", "stars=42\nkulkar=true");
		using (Game g = new Game(Platform.GooglePlay))
		{
			Assert.True(Until(() => g.Show("PanelMessageBox").Contains("\"Updated!\"")));
			Assert.Equal(2, OnlineOptions.showrating);
			Assert.Equal(42, Globals.TheOptions.StarsCount);
			Assert.True(Globals.TheOptions.KulKar);
			Assert.Equal(new[] { "/mahjongsolitaireepic/android_feed.txt", "/mahjongsolitaireepic/android_code.txt" }, Asked());
			// the options are kept for the next start
			OnlineOptions.showrating = 1;
			using (Game g2 = g.Restart())
				Assert.Equal(2, OnlineOptions.showrating);
		}
	}

	[Fact]
	public void FeedSections_HeaderSkippedOptionsAppliedAdsOnlyForRegulars()
	{
		Serve("mahjongsolitaireepic/android_feed.txt", "<h1>Internal Server Error</h1>\n[options]\nshowrating=0\n");
		Serve("b.png", Png);
		string banner = "\n[banner]\nb1\nhttp://promo.example/b\n" + url + "b.png\n[end]";
		using (Game g = new Game(Platform.GooglePlay))
		{
			Assert.True(Until(() => Asked().Count > 0));
			Settle(2);
			// a server error page is no feed: not read, no visit counted
			Assert.Equal(1, OnlineOptions.showrating);
			Assert.Equal(0, PlayerPrefs.GetInt(NorvitiaNetwork.KEY_ADSCHECKUSAGE));
			// the first line is a header, even when it looks like a section
			Net(g, "ProcessTextFile", "[options]\nshowrating=0");
			Assert.Equal(1, OnlineOptions.showrating);
			// windows line ends; a section runs to the next [key]
			Net(g, "ProcessTextFile", "feed\r\n[options]\r\nshowrating=2\r\ntypead4=1\r\n[end]");
			Assert.Equal(2, OnlineOptions.showrating);
			Assert.Equal(1, OnlineOptions.typead4);
			// the ads need ADSCHECK_COUNT visits and ASKRATE_COUNT completed boards
			PlayerPrefs.SetInt(NorvitiaNetwork.KEY_ADSCHECKUSAGE, NorvitiaNetwork.ADSCHECK_COUNT - 2);
			Net(g, "ProcessTextFileCode", "completedboards=" + NorvitiaNetwork.ASKRATE_COUNT);
			Net(g, "ProcessTextFile", "feed" + banner);
			Net(g, "ProcessTextFileCode", "completedboards=" + (NorvitiaNetwork.ASKRATE_COUNT - 1));
			Net(g, "ProcessTextFile", "feed" + banner);
			Settle(2);
			Assert.DoesNotContain("/b.png", Asked());
			Net(g, "ProcessTextFileCode", "completedboards=" + NorvitiaNetwork.ASKRATE_COUNT);
			Net(g, "ProcessTextFile", "feed" + banner);
			Assert.True(Until(() => SceneMain.Instance.TheNorvitiaAdBanner.IsReady));
			Assert.Equal(NorvitiaNetwork.ADSCHECK_COUNT + 1, PlayerPrefs.GetInt(NorvitiaNetwork.KEY_ADSCHECKUSAGE));
		}
	}

	[Fact]
	public void CodeLines_UnlockAndSetCountsErrorsIgnored()
	{
		Serve("mahjongsolitaireepic/android_code.txt", "Internal Server Error\nstars=99");
		using (Game g = new Game(Platform.GooglePlay))
		{
			// the start's check (after 10 s) gets an error page
			Assert.True(Until(() => Asked().Contains("/mahjongsolitaireepic/android_code.txt")));
			Settle(2);
			Assert.Equal(0, Globals.TheOptions.StarsCount);
			Assert.DoesNotContain("Updated!", g.Show());
			// a line is key=value; only true unlocks; a bad number keeps the count
			Net(g, "ProcessTextFileCode", "kulkar=false\nkulkar2=TRUE\nstars=many\ncompletedboards=12\nkulkar");
			Assert.False(Globals.TheOptions.KulKar);
			Assert.True(Globals.TheOptions.KulKar2);
			Assert.Equal(0, Globals.TheOptions.StarsCount);
			Assert.Equal(12, Globals.TheGoalManager.NumCompletedBoards);
			Assert.True(Until(() => g.Show("PanelMessageBox").Contains("\"Updated!\"")));
			Do(g, "click PanelMessageBox/ButtonOK", "wait 1");
			// nothing known: no message
			Net(g, "ProcessTextFileCode", "kulkar=no\nhello=1");
			Do(g, "wait 1");
			Assert.DoesNotContain("Updated!", g.Show());
			// an HTTP error is ignored (the full game asks for its own file)
			Serve("mahjongsolitaireepic/android_full_code.txt", "stars=99", 500);
			NorvitiaNetwork.Instance.CheckCode();
			Assert.True(Until(() => Asked().Contains("/mahjongsolitaireepic/android_full_code.txt")));
			Settle(2);
			Assert.Equal(0, Globals.TheOptions.StarsCount);
			Serve("mahjongsolitaireepic/android_full_code.txt", "stars=99");
			NorvitiaNetwork.Instance.CheckCode();
			Assert.True(Until(() => Globals.TheOptions.StarsCount == 99));
		}
	}

	// ---- promo interstitial and banner

	[Fact]
	public void Promo_InterstitialAndBannerFromTheFeed()
	{
		Serve("mahjongsolitaireepic/android_feed.txt", "feed\n[interstitial]\npromo1\nhttp://promo.example/game2\n" + url + "promo.png\nTry Epic Mahjong 2!" +
			"\n[banner]\npromo2\nhttp://promo.example/banner\n" + url + "banner.png\n[end]");
		Serve("promo.png", Png);
		Serve("banner.png", Png);
		using (Game g = new Game(Platform.GooglePlay))
		{
			// no banner before its picture is in
			Assert.Equal(string.Empty, g.Show("AdBanner"));
			// a regular player: the sixth visit, nine completed boards
			PlayerPrefs.SetInt(NorvitiaNetwork.KEY_ADSCHECKUSAGE, NorvitiaNetwork.ADSCHECK_COUNT - 1);
			Net(g, "ProcessTextFileCode", "completedboards=" + NorvitiaNetwork.ASKRATE_COUNT);
			Assert.True(Until(() => g.Show("PanelNorvitiaAdInterstitial").Contains("\"Try Epic Mahjong 2!\"") && g.Show("AdBanner").Contains("texture banner.png")));
			Assert.Contains("texture promo.png", g.Show("PanelNorvitiaAdInterstitial"));
			// none beside a panel without ads, and none once clicked
			Do(g, "click PanelNorvitiaAdInterstitial/ButtonYes", "click PanelMessageBox/ButtonOK");
			g.PlayOut();
			Do(g, "click ButtonMenu", "click ButtonUpgrade");
			Assert.Equal(string.Empty, g.Show("AdBanner"));
			Do(g, "click ButtonMenu", "click ButtonClickedAd");
			Assert.Equal(string.Empty, g.Show("AdBanner"));
			Assert.Equal(string.Empty, g.Show("PanelNorvitiaAdInterstitial"));
			Assert.Contains("OpenURL: http://promo.example/game2", console.ToString());
			Assert.Contains("OpenURL: http://promo.example/banner", console.ToString());
		}
	}

	[Fact]
	public void PromoFiles_LinesLanguagesAndAnswers()
	{
		foreach (string f in "img.png EN.png b.png BEN.png".Split(' '))
			Serve(f, Png);
		Serve("late.png", Png, 200, 1500);
		using (Game g = new Game(Platform.GooglePlay))
		{
			Do(g, "wait 1");
			NorvitiaAdInterstitial ad = SceneMain.Instance.TheNorvitiaAdInterstitial;
			NorvitiaAdBanner banner = SceneMain.Instance.TheNorvitiaAdBanner;
			string link = "\nhttp://promo.example/";
			// too few lines: the interstitial needs four, the banner three
			ad.ProcessTextFile("p0" + link + "\n" + url + "img.png");
			banner.ProcessTextFile("b0" + link);
			Settle(1.5f);
			Assert.False(ad.IsReady || banner.IsReady);
			Assert.DoesNotContain("/img.png", Asked());
			// the player's language picks image (its URL in its own case) and message ("\n" a line break); Maybe Later keeps the promo
			string p1 = "p1" + link + "1\n" + url + "img.png\nHello\ngerman=" + url + "de.png\nHallo\nenglish=" + url + "EN.png\nHi\\nthere";
			ad.ProcessTextFile(p1);
			Assert.True(Until(() => ad.IsActive));
			Assert.Equal("Hi\nthere", ad.LabelMessage.text);
			Assert.Equal(new[] { "/EN.png" }, Asked().Where(p => p.EndsWith(".png")));
			Do(g, "click ButtonMaybeLater");
			Assert.False(ad.IsActive);
			// cached now: shows at once; No retires it
			ad.ProcessTextFile(p1);
			Assert.True(ad.IsActive);
			Do(g, "click ButtonNo");
			ad.ProcessTextFile(p1);
			Assert.False(ad.IsActive);
			Assert.Single(Asked(), "/EN.png");
			// "none" is no message
			ad.ProcessTextFile("p2" + link + "2\n" + url + "img.png\nNone");
			Assert.True(Until(() => ad.IsActive));
			Assert.Equal(string.Empty, ad.LabelMessage.text);
			Do(g, "click ButtonNo");
			// an image later than TIME_MAX seconds is kept but not shown
			ad.ProcessTextFile("p3" + link + "3\n" + url + "late.png\nLate");
			Commands.Frames(NorvitiaAdInterstitial.TIME_MAX + 1, false);
			Assert.True(Until(() => File.Exists(Path.Combine(g.Dir, "late.png"))));
			Settle(1);
			Assert.False(ad.IsActive);
			// banner: a language line picks the image; a click opens the link and retires it
			banner.ProcessTextFile("b1" + link + "b\n" + url + "b.png\nenglish=" + url + "BEN.png");
			Assert.True(Until(() => g.Show("AdBanner").Contains("ButtonClickedAd")));
			Assert.Contains("/BEN.png", Asked());
			Do(g, "click ButtonClickedAd");
			Assert.Contains("OpenURL: http://promo.example/b", console.ToString());
			Assert.False(banner.IsReady);
			banner.ProcessTextFile("b1" + link + "b\n" + url + "b.png");
			Settle(1.5f);
			Assert.False(banner.IsReady);
			Assert.DoesNotContain("/b.png", Asked());
			// Yes on the interstitial retires the banner of the same promo
			banner.ProcessTextFile("p4" + link + "4\n" + url + "img.png");
			ad.ProcessTextFile("p4" + link + "4\n" + url + "img.png\nBoth");
			Assert.True(banner.IsReady && ad.IsActive);
			Do(g, "click ButtonYes");
			Assert.False(banner.IsReady);
			Assert.Contains("OpenURL: http://promo.example/4", console.ToString());
			// the feed read again (a resumed game) while the banner's picture downloads: the game goes on
			Serve("slow.png", Png, 200, 1500);
			banner.ProcessTextFile("b5" + link + "5\n" + url + "slow.png");
			Do(g, "wait 0.3");
			banner.ProcessTextFile("b5" + link + "5\n" + url + "slow.png");
			Thread frames = new Thread(() => { Until(() => banner.IsReady); Settle(3); }) { IsBackground = true };
			frames.Start();
			Assert.True(frames.Join(30000), "the game hangs");
			Assert.True(banner.IsReady);
		}
	}

	// ---- crash reports

	// throws the queued messages from a script, one a frame
	public class Thrower : MonoBehaviour
	{
		public Queue<string> Messages = new Queue<string>();

		void Update()
		{
			if (Messages.Count > 0)
				throw new InvalidOperationException(Messages.Dequeue());
		}

		// a message that throws (the engine calls a method by reflection)
		void Fail(string message)
		{
			throw new InvalidOperationException(message);
		}
	}

	static void Throw(params string[] messages)
	{
		Thrower t = UnityEngine.Object.FindObjectOfType(typeof(Thrower)) as Thrower ?? new GameObject("Thrower").AddComponent<Thrower>();
		foreach (string m in messages)
			t.Messages.Enqueue(m);
		Until(() => t.Messages.Count == 0);
	}

	[Fact]
	public void CrashReport_ScriptExceptionIsSent()
	{
		using (CrashServer server = new CrashServer())
		using (Game g = new Game())
		{
			Throw("boom");
			NorvitiaExceptionHandler handler = NorvitiaExceptionHandler.Instance;
			Assert.True(Until(() => handler.result.Length > 0));
			Assert.Equal("Logged! ok", handler.result);
			Dictionary<string, string> report = server.Reports.Single();
			Assert.Equal("InvalidOperationException: boom", report["Error"]);
			Assert.Contains("Thrower.Update", report["StackTrace"]);
			Assert.Equal(Globals.GAMENAME + " - PC", report["Product"]);
			Assert.Equal(Globals.SCENE_MAIN, report["LoadedLevelName"]);
		}
	}

	[Fact]
	public void CrashReport_EachErrorOnceAndAtMostFive()
	{
		using (CrashServer server = new CrashServer())
		using (Game g = new Game())
		{
			// offline: counted, never sent
			Application.internetReachability = NetworkReachability.NotReachable;
			Throw("offline");
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Throw("offline");
			// the same error from the same place, in the method's first call and a later one
			GameObject thrower = GameObject.Find("Thrower");
			thrower.SendMessage("Fail", "a", SendMessageOptions.RequireReceiver);
			thrower.SendMessage("Fail", "a", SendMessageOptions.RequireReceiver);
			Throw("Call connect() and wait for onConnected()", "b", "c");
			Debug.LogError("an error");
			Throw("d", "e");
			Assert.True(Until(() => server.Reports.Count >= 4));
			Settle(1);
			Assert.Equal(new[] { "a", "b", "c", "d" }, server.Reports.Select(r => r["Error"].Split(": ")[1]).OrderBy(s => s));
		}
	}

	// the crash-report server: the report's fixed address reaches it through the proxy below
	sealed class CrashServer : IDisposable
	{
		public static int Port;
		readonly TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
		readonly List<Dictionary<string, string>> reports = new List<Dictionary<string, string>>();

		public CrashServer()
		{
			tcp.Start();
			Port = ((IPEndPoint)tcp.LocalEndpoint).Port;
			Task.Run(Serve);
		}

		public List<Dictionary<string, string>> Reports
		{
			get { lock (reports) return reports.ToList(); }
		}

		async Task Serve()
		{
			try
			{
				for (;;)
					using (TcpClient c = await tcp.AcceptTcpClientAsync())
					{
						StreamReader r = new StreamReader(c.GetStream(), Encoding.ASCII);
						int length = 0;
						for (string line = r.ReadLine(); !string.IsNullOrEmpty(line); line = r.ReadLine())
							if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
								length = int.Parse(line.Substring(15).Trim());
						char[] body = new char[length];
						for (int n = 0; n < length; )
							n += r.Read(body, n, length - n);
						Dictionary<string, string> form = new string(body).Split('&').Select(p => p.Split('='))
							.ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));
						lock (reports)
							reports.Add(form);
						byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
						c.GetStream().Write(answer);
					}
			}
			catch (Exception)
			{
			}
		}

		public void Dispose()
		{
			Port = 0;
			tcp.Stop();
		}
	}

	// while a crash server runs, requests to hosts other than this machine go to it as to a proxy
	internal sealed class CrashProxy : IWebProxy
	{
		public ICredentials Credentials { get; set; }
		public Uri GetProxy(Uri u) { return new Uri("http://127.0.0.1:" + CrashServer.Port); }
		public bool IsBypassed(Uri u) { return CrashServer.Port == 0 || u.IsLoopback; }

		[ModuleInitializer]
		internal static void Init()
		{
			HttpClient.DefaultProxy = new CrashProxy();
			// the tests sleep on a pool thread while downloads need others: no waiting for the pool to grow
			ThreadPool.SetMinThreads(16, 16);
		}
	}

	// ---- save and load

	[Fact]
	public void Save_TheNextStartReadsTheEncryptedFile()
	{
		using (Game g = new Game())
		{
			g.PlayOut().Run("wait 2");
			Do(g, "quit");
			string text = File.ReadAllText(SaveFile("game.dat"), Encoding.Unicode);
			Assert.DoesNotContain("StarsCount", text);
			Assert.Contains("{\"ID\":\"s.o.StarsCount\",\"Value\":3}", Decoded(text));
			using (Game g2 = g.Restart())
				Assert.Contains("LabelStars \"3\"", g2.Show());
		}
	}

	[Fact]
	public void SaveOnPortal_AFilePerPlayer()
	{
		using (Game g = new Game(Platform.CasualPortal))
		{
			g.PlayOut().Run("wait 2");
			Do(g, "click ButtonMenu", "click ButtonPlayers", "click ButtonNew", "type Bob", "click ButtonConfirm", "click PanelProfiles/ButtonOK");
			Assert.Equal(0, Globals.TheOptions.StarsCount);
			using (Game g2 = g.Restart())
			{
				Assert.Equal("1", File.ReadAllText(SaveFile("main.dat"), Encoding.Unicode));
				Assert.Equal("Bob", File.ReadAllText(SaveFile("name1.dat"), Encoding.Unicode));
				Assert.Contains("LabelStars \"0\"", g2.Show());
				Assert.Contains("\"s.o.StarsCount\",\"Value\":3}", Decoded(File.ReadAllText(SaveFile("player0.dat"), Encoding.Unicode)));
				Do(g2, "click ButtonPlayers", "click RadioPlayer1", "click PanelProfiles/ButtonOK");
				Assert.Equal(3, Globals.TheOptions.StarsCount);
			}
		}
	}

	[Fact]
	public void SaveOnMacAppStore_PrefsAndCloud()
	{
		using (Game g = new Game(Platform.MacAppStore))
		{
			g.PlayOut().Run("wait 2");
			Do(g, "quit");
			Assert.False(File.Exists(SaveFile("game.dat")));
			string save = PlayerPrefs.GetString(Savegame.SAVE_KEY);
			Assert.Contains("\"s.o.StarsCount\",\"Value\":3}", Decoded(save));
			Assert.Equal(save, P31Prefs.getString("c.save"));
			// another device puts more stars in the cloud: the next start takes the highest
			string cloud = Norvitia.kEncryption.Encrypt(Decoded(save).Replace("\"s.o.StarsCount\",\"Value\":3}", "\"s.o.StarsCount\",\"Value\":50}"), Savegame.ENCRYPT_KEY);
			File.WriteAllText(Path.Combine(g.Dir, "icloud.json"), System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string> { { "c.save", cloud } }));
			using (Game g2 = g.Restart())
				Assert.True(Until(() => g2.Show().Contains("LabelStars \"50\"")));
		}
	}

	// ---- asset-bundle downloads

	[Fact]
	public void AssetBundle_BackgroundDownloadedOnceThenFromTheCache()
	{
		using (Game g = new Game())
		{
			g.PlayOut().Run("wait 2");
			Serve(Globals.GetAssetBundleUrl("ScBackground-05"), Png);
			Do(g, "click ButtonMenu", "click ButtonOptions", "click ScBackground-05");
			Assert.True(Until(() => g.Show().Contains("\n  SpriteBackground <ScBackground-05/ScBackground-05>")));
			Assert.Contains(Asked(), p => p.StartsWith("/assetbundles/pc/ScBackground-05"));
			lock (asked)
				asked.Clear();
			using (Game g2 = g.Restart())
			{
				Assert.True(Until(() => g2.Show().Contains("\n  SpriteBackground <ScBackground-05/ScBackground-05>")));
				Assert.Empty(Asked());
			}
		}
	}

	[Fact]
	public void AssetBundle_DownloadErrorKeepsTheBackground()
	{
		using (Game g = new Game())
		{
			g.PlayOut().Run("wait 2");
			Do(g, "click ButtonMenu", "click ButtonOptions", "click ScBackground-06");
			Assert.True(Until(() => g.Show("PanelMessageBox").Contains("\"" + Globals.TextManager.GetText("download error") + "\"")));
			Assert.Contains("\n  SpriteBackground <ScBackground-01>", g.Show());
			Assert.Equal("ScBackground-01", Globals.TheOptions.Background);
		}
	}
}
