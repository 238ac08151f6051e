// The host's scenes: builds SceneLoad and SceneMain as Unity loads them from the project (objects, components,
// the inspector fields filled, the prefabs), all inactive until every field is set, then activated.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the two scenes' object trees by reflection over the game's own types, driven by the name
/// tables below; every object is created by Child and looked up by name with Find, so object names
/// are what ties fields, buttons and groups together.
/// </summary>
public static class Scenes
{
	// behaviour -> the object that holds it; Panel* are the panel roots that SceneMain names (inactive, parked);
	// the promo ads' panels are children, as their downloads run while the panels are hidden (the banner's is not parked)
	const string OBJECTS = "GameMenuBehaviour:PanelLeftGameMenu PuzzleMenuBehaviour:PanelLeftPuzzleMenu BoardGroupList:PanelRightBoardsGroups " +
		"BoardList:PanelRightBoards GoalList:PanelRightGoals OptionsBehaviour:PanelRightOptions FriendsBehaviour:PanelRightFriends " +
		"UpgradeBehaviour:PanelRightUpgrade StartupBehaviour:PanelRightStartup CreditsBehaviour:PanelRightCredits HelpBehaviour:PanelRightHelp " +
		"ShareListBehaviour:PanelRightShareList MessageBoxBehaviour:PanelMessageBox ProfilesBehaviour:PanelProfiles " +
		"PopupMessageBehaviour:PanelPopupMessage PopupProgressBehaviour:PanelPopupProgress NorvitiaAdInterstitial:AdInterstitial " +
		"StarsBehaviour:PanelLeftGameMenu/Stars Board:Board Tutorial:Tutorial FinishedBehaviour:Board/Finished NorvitiaAdBanner:AdBanner " +
		"SoundCore:SoundCore MusicPlayer:MusicPlayer FacebookBehaviour:Facebook FpsLabel:FpsLabel";
	// methods named Button* that code calls but no button sends; fields that start empty
	const string SKIP = " SceneMain.ButtonHint SceneMain.ButtonRestartBoard GameMenuBehaviour.ButtonCheat Tile.ButtonTile LastActiveButton ";
	// field -> the object it shares (when the names alone don't tell)
	const string ALIASES = " GoPackButtonBuy1=ButtonBuyPack1 GoPackButtonBuy2=ButtonBuyPack2 GoMoreGames=ButtonMoreGames GoDownloadHD=ButtonDownloadHD " +
		"GoPromoCode=ButtonPromoCode DownloadTexture=SpriteTexture ";
	// parent:children, to group what is shown and hidden together
	const string PLACES = "Rate:ButtonRateYes,ButtonRateNo,ButtonRateMaybe,LabelMessageRate TextInput:LabelTextCursor " +
		"Norvitia:LabelNorvitiaMessage,NorvitiaBuy,NorvitiaRestore,ButtonCheckOut ButtonBuyPack1:LabelPack1Button ButtonBuyPack2:LabelPack2Button " +
		"Upgrade:LabelPack1Header,LabelPack1Description,ButtonBuyPack1,LabelPack2Header,LabelPack2Description,ButtonBuyPack2,ButtonRestore " +
		"PanelWaiting:LabelWaiting,SpriteWaiting Login:ButtonLogin,LabelMessage Friends:ListParent,ScrollableArea,Scrollbar " +
		"TutorialMessage:SpriteTutorialBackground,LabelTutorialMessage,LabelTutorialMessageShadow " +
		"TutorialUndoMessage:SpriteTutorialUndoBackground,LabelTutorialUndoMessage,LabelTutorialUndoMessageShadow UndoList:ButtonUndo";
	/// <summary>
	/// Objects switched off once SceneMain is filled; the spaces around each name make the Contains
	/// test match whole names only, as with SKIP and ALIASES.
	/// </summary>
	const string INACTIVE = " Finished UndoList SpriteSelected ";
	/// <summary>
	/// Each name becomes a CheckboxNAME toggle in Before and, with that prefix, an entry of
	/// ListSortItems in After.
	/// </summary>
	const string CHECKBOXES = "Time Shadows SortOnStars QuickMatch MatchesLeft Notifications Fullscreen Facebook";
	// options: built-in backgrounds and tilesets, * premium, + downloaded (asset bundle)
	const string BACKGROUNDS = "ScBackground-01 ScBackground-02 ScBackground-03 *ScBackground-04 +ScBackground-05 +ScBackground-06";
	/// <summary>
	/// A leading + marks an asset bundle: "+animals" makes the object "animals" with TilesetScName
	/// "ScTileset-animals" and IsAssetBundle set.
	/// </summary>
	const string TILESETS = "classic modern +animals +flowers";

	/// <summary>
	/// Type() searches this assembly, and Fill uses it to tell the game's own methods and field
	/// types from the engine's.
	/// </summary>
	static Assembly game = typeof(Globals).Assembly;
	/// <summary>
	/// The Prefabs holder of the root built last; Root resets it, so each scene's prefabs are made
	/// under that scene's own root.
	/// </summary>
	static Transform prefabs;

	/// <summary>
	/// A fresh start as the player starts the game: the engine and the game's globals cleared, the saves read from
	/// dataDir, SceneLoad loaded and a second of frames run (SceneLoad hands on to SceneMain). Set
	/// NorvitiaPlatform.platformType and registrationType first.
	/// </summary>
	public static void Start(string dataDir)
	{
		Engine.Reset();
		Application.persistentDataPath = dataDir;
		// The game's static state is cleared so that nothing from an earlier start carries over
		// into this one.
		Globals.HasRunInit = Globals.ScheduledCloudLoad = false;
		Globals.TheSceneLoad = null;
		Globals.TheOptions = null;
		Globals.TheGoalManager = null;
		Globals.ThePlatform = null;
		Globals.TheSavegame = null;
		Globals.DemoTimer = null;
		Globals.ListGuiAnchor.Clear();
		Globals.ListLocalizeText.Clear();
		AssetBundleManager.AssetBundleWwws.Clear();
		// The builders are registered before the first load, so that SceneLoad's hand-on to
		// SceneMain builds through BuildSceneMain.
		Engine.RegisterScene(Globals.SCENE_LOAD, BuildSceneLoad);
		Engine.RegisterScene(Globals.SCENE_MAIN, BuildSceneMain);
		Engine.LoadScene(Globals.SCENE_LOAD);
		// One second is Round(1 / FRAME) = 30 frames, run without sleeping.
		Commands.Frames(1, false);
	}

	public static void BuildSceneLoad()
	{
		new GameObject("NorvitiaExceptionHandler", typeof(NorvitiaExceptionHandler));
		new GameObject("NorvitiaNetwork", typeof(NorvitiaNetwork));
		GameObject root = Root("SceneLoad");
		Fill(root.AddComponent<SceneLoad>());
		root.SetActive(true);
	}

	public static void BuildSceneMain()
	{
		GameObject root = Root("SceneMain");
		SceneMain main = root.AddComponent<SceneMain>();
		Child(root.transform, "PoolMain").AddComponent<SpawnPool>();
		List<Component> made = new List<Component>();
		// Only the Mac App Store platform adds the iCloud object, at the end of the list.
		string objects = OBJECTS + (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ? " NorvitiaiCloudEvents:iCloud" : "");
		foreach (string s in objects.Split(' '))
		{
			// "StarsBehaviour:PanelLeftGameMenu/Stars" splits into three parts, so Stars is made
			// under the existing PanelLeftGameMenu, which must come earlier in OBJECTS;
			// "Board:Board" has two parts and goes under the root.
			string[] p = s.Split(':', '/');
			GameObject g = Child(p.Length > 2 ? Find(root.transform, p[1]) : root.transform, p[p.Length - 1]);
			// Ad behaviours get a child named "Panel" plus their type, e.g.
			// PanelNorvitiaAdInterstitial, which Fill later takes as the place for their buttons
			// and fields.
			GameObject panel = p[0].StartsWith("NorvitiaAd") ? Child(g.transform, "Panel" + p[0]) : g;
			// Only Panel objects start inactive; all but the banner's are also moved to the hidden
			// position.
			if (panel.name.StartsWith("Panel"))
			{
				panel.SetActive(false);
				if (p[0] != "NorvitiaAdBanner")
					panel.transform.localPosition = SceneMain.POSITION_COMPLETELY_HIDDEN;
			}
			// The audio source is added before the behaviour, so it is already there when the
			// behaviour is added.
			if (p[0] == "SoundCore" || p[0] == "MusicPlayer")
				g.AddComponent<AudioSource>();
			// made keeps the components in OBJECTS order, which is the order they are filled in
			// and searched in below.
			made.Add(g.AddComponent(Type(p[0])));
		}
		// SceneMain first: its names are looked up in the whole scene
		Fill(main);
		foreach (Component c in made)
			Fill(c);
		// Each public SceneMain field starting with The gets the first made component of its type,
		// e.g. TheBoard the Board, or null when none fits.
		foreach (FieldInfo f in typeof(SceneMain).GetFields())
			if (f.Name.StartsWith("The"))
				f.SetValue(main, made.Find(c => f.FieldType.IsInstanceOfType(c)));
		// The true includes inactive objects, so names under the parked panels are switched off
		// too.
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			if (INACTIVE.Contains(" " + t.name + " "))
				t.gameObject.SetActive(false);
		root.SetActive(true);
	}

	/// <summary>
	/// The root and its Prefabs child both start inactive; the root is activated only at the end of
	/// its builder.
	/// </summary>
	static GameObject Root(string name)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		prefabs = Child(g.transform, "Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		return g;
	}

	static GameObject Child(Transform parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = Vector3.zero;
		return g;
	}

	/// <summary>
	/// A click on the item sends method to target; the profile radios pass null for both.
	/// </summary>
	static GameObject Button(Transform parent, string name, GameObject target, string method)
	{
		GameObject g = Child(parent, name);
		tk2dUIItem item = g.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method;
		return g;
	}

	/// <summary>
	/// Depth-first over the descendants (not t itself): each child is tested, then its subtree,
	/// before the next child; null if no name matches.
	/// </summary>
	static Transform Find(Transform t, string name)
	{
		foreach (Transform k in t)
		{
			Transform r = k.name == name ? k : Find(k, name);
			if (r != null)
				return r;
		}
		return null;
	}

	/// <summary>
	/// The first type of the game's assembly whose name matches ignoring case, or null; Prefab
	/// tries both "Tile" and "TileBehaviour" style names with it.
	/// </summary>
	static Type Type(string name)
	{
		return Array.Find(game.GetTypes(), t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// The inspector's part: one button per handler (named after it), then every empty public field of a scene
	/// type gets an object named as the field (a Go/Transform prefix dropped), or the object it names when that is
	/// there (SpriteButtonBoards -> ButtonBoards, ToggleTime -> CheckboxTime).
	/// </summary>
	static void Fill(Component c)
	{
		Type type = c.GetType();
		GameObject go = c.gameObject;
		// Buttons and field objects go under the component's own Panel child when it has one, else
		// on its own object.
		Transform at = Find(c.transform, "Panel" + type.Name) ?? c.transform;
		Before(c, at, go);
		// Inherited and non-public methods count too; a method already present as an object under
		// at gets no second button.
		foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			if (m.DeclaringType.Assembly == game && m.ReturnType == typeof(void) && m.GetParameters().Length == 0 && Regex.IsMatch(m.Name, "^(Button|Norvitia)")
				&& !SKIP.Contains(" " + type.Name + "." + m.Name + " ") && Find(at, m.Name) == null)
				Button(at, m.Name, go, m.Name);
		foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type ft = f.FieldType;
			// Unity's Object truth test makes a missing or destroyed value count as empty.
			Object v = f.GetValue(c) as Object;
			// Fields whose type comes from the game's assembly are filled only for the three types
			// listed; a field of any other game type stays empty.
			if (!v && !f.IsDefined(typeof(HideInInspector), false) && !SKIP.Contains(" " + f.Name + " ") && typeof(Object).IsAssignableFrom(ft)
				&& (ft.Assembly != game || ft == typeof(GuiAnchor) || ft == typeof(Keytk2dUITextInput) || ft == typeof(NorvitiaDownloadTexture)))
				f.SetValue(c, Make(at, f.Name, ft));
		}
		// Runs after the fields are made: each listed child found under at is moved under its
		// parent, when that exists too, e.g. ButtonRateYes under Rate.
		foreach (string place in PLACES.Split(' '))
		{
			string[] p = place.Split(':');
			Transform parent = Find(at, p[0]);
			foreach (string name in p[1].Split(','))
				if (parent != null && Find(at, name) != null)
					Find(at, name).parent = parent;
		}
		// After runs last, when buttons and fields are in place.
		After(c, at);
	}

	static object Make(Transform at, string name, Type ft)
	{
		// PrefabBoardItem asks for the shared prefab "BoardItem"; a GameObject field gets the
		// prefab's object, any other field its transform.
		if (name.StartsWith("Prefab"))
		{
			Transform p = Prefab(name.Substring(6));
			return ft == typeof(GameObject) ? (object)p.gameObject : p;
		}
		// Assets that are neither components nor objects are created directly and named after the
		// field; a Material is also put on a MeshRenderer added to at.
		if (!typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject))
		{
			Object o = (Object)Activator.CreateInstance(ft, true);
			o.name = name;
			if (o is Material)
				at.gameObject.AddComponent<MeshRenderer>().material = (Material)o;
			return o;
		}
		// The prefix is stripped for lookups: SpriteButtonBoards leaves ButtonBoards, ToggleTime
		// leaves Time.
		Match m = Regex.Match(name, "^(Go|Transform|Sprite|Item|Collider|Toggle|tk2d)?(.+)$");
		string rest = m.Groups[2].Value;
		Match alias = Regex.Match(ALIASES, " " + name + "=(\\S+)");
		// uiItem is the component's own place, so e.g. a BackgroundItem's tk2dUIItem sits on the
		// item itself.
		Transform t = name == "uiItem" ? at : null;
		// The first object found wins, tried as alias, full name, rest, Sprite + rest, then
		// Checkbox + rest; ToggleTime thus finds CheckboxTime made in Before, GoPromoCode finds
		// ButtonPromoCode.
		foreach (string n in new string[] { alias.Groups[1].Value, name, rest, "Sprite" + rest, "Checkbox" + rest })
			t = t ?? Find(at, n);
		if (t == null)
		{
			// A Label field with no object of its own goes under the object named by the rest of
			// its name, when there is one, e.g. LabelWaiting under Waiting.
			Transform parent = name.StartsWith("Label") ? Find(at, name.Substring(5)) : null;
			// Go and Transform fields name the new object without the prefix (TransformListParent
			// makes ListParent); other fields keep their full name.
			t = Child(parent ?? at, Regex.IsMatch(m.Groups[1].Value, "^(Go|Transform)$") ? rest : name).transform;
			if (ft == typeof(GameObject))
				t.gameObject.SetActive(false);
		}
		if (ft == typeof(GameObject))
			return t.gameObject;
		// An existing component is reused; a tk2dBaseSprite field gets a tk2dSprite, as the base
		// type is not added itself.
		Component comp = t.GetComponent(ft) ?? t.gameObject.AddComponent(ft == typeof(tk2dBaseSprite) ? typeof(tk2dSprite) : ft);
		// a scrolled list moves its items' parent
		if (comp is tk2dUIScrollableArea)
			((tk2dUIScrollableArea)comp).contentContainer = (Find(at, "ListParent") ?? Child(t, "Content").transform).gameObject;
		return comp;
	}

	/// <summary>
	/// A prefab (an object under the inactive Prefabs, so nothing in it runs) with the behaviour it is named
	/// after, filled; one per name.
	/// </summary>
	static Transform Prefab(string name)
	{
		// One prefab per name: a later call returns the first one made.
		Transform p = Find(prefabs, name);
		if (p != null)
			return p;
		p = Child(prefabs, name).transform;
		Type t = Type(name) ?? Type(name + "Behaviour");
		// The Tile's sprite and UI item are added before Fill, so its fields of those types find
		// them instead of adding new ones.
		if (t == typeof(Tile))
		{
			p.gameObject.AddComponent<tk2dSprite>();
			p.gameObject.AddComponent<tk2dUIItem>();
		}
		// With no matching type, UndoListItem gets two sprite children and any other name a plain
		// sprite set to that name.
		if (t != null)
			Fill(p.gameObject.AddComponent(t));
		else if (name == "UndoListItem")
		{
			Child(p, "TileA").AddComponent<tk2dSprite>();
			Child(p, "TileB").AddComponent<tk2dSprite>();
		}
		else
			p.gameObject.AddComponent<tk2dSprite>().SetSprite(name);
		return p;
	}

	// lists, arrays and controls made of several parts
	static void Before(Component c, Transform at, GameObject go)
	{
		if (c is MessageBoxBehaviour)
			Button(at, "ButtonOK", go, "ButtonConfirm");
		else if (c is OptionsBehaviour)
		{
			// The checkboxes are made before the fields, so Toggle fields resolve to them through
			// Checkbox + rest.
			foreach (string x in CHECKBOXES.Split(' '))
			{
				GameObject g = Button(at, "Checkbox" + x, go, x == "Fullscreen" ? "CheckedFullscreen" : "ClickedCheckbox");
				g.AddComponent<BoxCollider>();
				g.AddComponent<tk2dUIToggleControl>();
			}
		}
		else if (c is ProfilesBehaviour)
		{
			// Both arrays hold NUM_PROFILES entries; radios and their labels are numbered from 1,
			// and the group gets the same toggle array.
			ProfilesBehaviour p = (ProfilesBehaviour)c;
			Transform group = Child(at, "RadioButtonGroup").transform;
			p.ListLabelPlayers = new tk2dTextMesh[ProfilesBehaviour.NUM_PROFILES];
			p.ListRadioPlayers = new tk2dUIToggleControl[ProfilesBehaviour.NUM_PROFILES];
			for (int i = 0; i < ProfilesBehaviour.NUM_PROFILES; i++)
			{
				GameObject radio = Button(group, "RadioPlayer" + (i + 1), null, null);
				p.ListRadioPlayers[i] = radio.AddComponent<tk2dUIToggleControl>();
				p.ListLabelPlayers[i] = Child(radio.transform, "LabelPlayer" + (i + 1)).AddComponent<tk2dTextMesh>();
			}
			group.gameObject.AddComponent<tk2dUIToggleButtonGroup>().toggleBtns = p.ListRadioPlayers;
		}
	}

	static void After(Component c, Transform at)
	{
		if (c is GameMenuBehaviour)
		{
			// These buttons must already exist under at when After runs; each gets a GuiAnchor
			// added to the list in this order.
			foreach (string x in "Boards Options Goals Friends Exit Upgrade".Split(' '))
				((GameMenuBehaviour)c).ListButtons.Add(Find(at, "Button" + x).gameObject.AddComponent<GuiAnchor>());
			// players (profiles) are kept in files on the portal build only
			Find(at, "ButtonPlayers").gameObject.SetActive(Globals.IsPortalBuild());
		}
		else if (c is MessageBoxBehaviour)
		{
			MessageBoxBehaviour b = (MessageBoxBehaviour)c;
			// The input's label is a new Text child with its own MeshRenderer; the cursor is
			// LabelTextCursor, which PLACES has moved under TextInput.
			b.TextInput.inputLabel = Child(b.TextInput.transform, "Text").AddComponent<tk2dTextMesh>();
			b.TextInput.inputLabel.gameObject.AddComponent<MeshRenderer>();
			b.TextInput.cursor = b.LabelTextCursor.gameObject;
		}
		else if (c is OptionsBehaviour)
		{
			OptionsBehaviour o = (OptionsBehaviour)c;
			List<GameObject> downloaded = new List<GameObject>();
			o.ListBackgroundItems = new List<BackgroundItem>();
			foreach (string s in BACKGROUNDS.Split(' '))
			{
				// "*ScBackground-04" makes the premium item ScBackground-04; Background and the
				// flags are set before Fill, and Fill's After sets the item's selected sprite.
				BackgroundItem b = Child(o.ScrollableAreaBackground.transform, s.TrimStart('*', '+')).AddComponent<BackgroundItem>();
				b.Background = b.name;
				b.IsPremium = s[0] == '*';
				b.IsAssetBundle = s[0] == '+';
				Fill(b);
				o.ListBackgroundItems.Add(b);
				if (b.IsAssetBundle)
					downloaded.Add(b.gameObject);
			}
			// Only the + backgrounds are collected here, in list order.
			o.GoNonBuiltInBackgrounds = downloaded.ToArray();
			o.ListTilesetItems = new List<TilesetItem>();
			foreach (string s in TILESETS.Split(' '))
			{
				TilesetItem t = Child(o.ScrollableAreaTileset.transform, s.TrimStart('+')).AddComponent<TilesetItem>();
				t.Tileset = t.name;
				t.TilesetScName = "ScTileset-" + t.name;
				t.IsAssetBundle = s[0] == '+';
				Fill(t);
				o.ListTilesetItems.Add(t);
			}
			o.ListSortItems = new List<Transform>();
			// The Replace gives "CheckboxTime CheckboxShadows ... CheckboxFacebook", followed by
			// the three buttons, in that order.
			foreach (string x in ("Checkbox" + CHECKBOXES.Replace(" ", " Checkbox") + " ButtonMoreGames ButtonDownloadHD ButtonPromoCode").Split(' '))
				o.ListSortItems.Add(Find(at, x));
		}
		else if (c is BackgroundItem || c is TilesetItem)
			((tk2dBaseSprite)c.GetType().GetField("SpriteSelected").GetValue(c)).SetSprite("selected");
		else if (c is Board)
			((Board)c).TransformUndoList.parent = Find(at.parent, "PanelLeftPuzzleMenu");
	}
}
