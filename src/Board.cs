/*
 * Builds the board in play from a layout text in Resources, turning each "x y z" line into a
 * pooled tile whose slot number is its index in ListTiles. StartBoard seeds a random generator
 * from the board file, so a board deals alike every time. It then removes random free pairs until
 * the layout is empty and gives each pair one face, which leaves a clearing order that works.
 * Clicks, undo, hint and shuffle all work on the tiles still marked on board, and each of them
 * refreshes tile sprites and the match count afterwards. FinishedBoard scores stars and a best
 * time, and Save and Load store faces and undo pairs by slot so a game can resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board in play: deals a layout from Resources (one "x y z" line per tile slot, in half-tile steps),
/// plays it (free tiles, matches, undo, hint, shuffle), times it and scores the finish.
/// The state of the board in play is kept in the savegame under keys prefixed "s.c.".
/// </summary>
public class Board : MonoBehaviour
{
	public enum BOARD_STATE
	{
		UNSTARTED = 0,
		PLAYING = 1,
		FINISHED = 2,
	}

	public const string BOARD_TUTORIAL = "standard/tutorial";
	public const string LAYOUT_TUTORIAL = "Boards/tutorial";
	public const string LAYOUT_SHARED = "Boards/shared";
	/// <summary>
	/// StarTime allows this many seconds per tile: a 144-tile layout gives 720 s for the time star.
	/// </summary>
	public const int STAR_SECONDS_PER_TILE = 5;
	/// <summary>
	/// Vertical gap between undo rows, used by LayoutUndoList.
	/// </summary>
	public const float UNDO_ITEM_HEIGHT = 30f;

	public Transform PrefabTile;
	public Transform PrefabUndoListItem;
	public Transform TransformUndoList;
	public float UndoListPositionStartY = 0;

	public BOARD_STATE BoardState = BOARD_STATE.UNSTARTED;
	public BoardData CurrentBoardData;
	public List<UndoMatch> UndoList = new List<UndoMatch>();
	public List<Tile> ListTiles = new List<Tile>();
	public int LastSetTime = 0;
	public int StarTime = 0;
	public float TimePlayed = 0;
	public int HintsUsed = 0;
	public int ShufflesUsed = 0;

	private Tile SelectedTile;
	private int Seed;
	// every shuffle this board has dealt (the board's own ones too), so that no two deal alike
	private int ShufflesDealt = 0;
	/// <summary>
	/// The whole second last written to the clock, so Update commits the text only when the second
	/// changes.
	/// </summary>
	private int shownSecond = -1;

	//----------
	//  Start, show, hide
	//----------

	public void StartBoard(BoardData boardData)
	{
		// Clear must come first: CreateTiles appends to ListTiles without emptying it.
		Clear();
		if (!CreateTiles(boardData))
		{
			return;
		}
		System.Random rnd = new System.Random(Seed);
		List<string> faces = new List<string>();
		foreach (string suit in new string[] { "bamboo", "circle", "character" })
		{
			for (int i = 1; i <= 9; i++)
			{
				faces.Add(suit + i);
			}
		}
		faces.AddRange(new string[] { "east", "south", "west", "north", "red", "green", "white" });
		// Every face twice, so a face is on at most four tiles
		faces.AddRange(faces);
		Mix(faces, rnd);
		List<Tile[]> pairs = DealPairs(ListTiles, rnd);
		for (int i = 0; i < pairs.Count; i++)
		{
			pairs[i][0].Face = faces[i % faces.Count];
			pairs[i][1].Face = faces[i % faces.Count];
		}
		StartPlaying();
	}

	public void Restart()
	{
		if (CurrentBoardData != null)
		{
			StartBoard(CurrentBoardData);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private bool CreateTiles(BoardData boardData)
	{
		// Only the tutorial has its own layout; every other board uses the shared one and differs
		// only by the seed drawn from its file name.
		TextAsset layout = Resources.Load(boardData.BoardFile == BOARD_TUTORIAL ? LAYOUT_TUTORIAL : LAYOUT_SHARED) as TextAsset;
		if (layout == null)
		{
			return false;
		}
		CurrentBoardData = boardData;
		Seed = MakeSeed(boardData.BoardFile);
		SpawnPool pool = PoolManager.Pools["PoolMain"];
		// Lines without exactly three values, such as blank or trailing ones, are skipped.
		foreach (string line in layout.text.Split('\n'))
		{
			string[] values = line.Trim().Split(' ');
			if (values.Length == 3)
			{
				Transform aspawn = pool.Spawn(PrefabTile);
				aspawn.parent = transform;
				Tile tile = aspawn.GetComponent<Tile>();
				// The slot passed is the tile's index in ListTiles, which Save and Load rely on to
				// find tiles again.
				tile.Setup(ListTiles.Count, int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]));
				ListTiles.Add(tile);
			}
		}
		StarTime = ListTiles.Count * STAR_SECONDS_PER_TILE;
		TimePlayed = 0;
		HintsUsed = 0;
		ShufflesUsed = 0;
		ShufflesDealt = 0;
		return true;
	}

	private void StartPlaying()
	{
		BoardState = BOARD_STATE.PLAYING;
		LayoutUndoList();
		UpdateTilesetStates();
		SetMatchesLeftText();
		SetTimeText();
		// A deal can open with no free pair, and then it is reshuffled at once.
		if (GetMatches().Count == 0)
		{
			Shuffle(true);
		}
	}

	private void Clear()
	{
		DespawnAll();
		BoardState = BOARD_STATE.UNSTARTED;
		CurrentBoardData = null;
		// Hides the finished panel that FinishedBoard left showing.
		SceneMain.Instance.TheFinishedBehaviour.gameObject.SetActive(false);
	}

	private void DespawnAll()
	{
		SpawnPool pool = PoolManager.Pools["PoolMain"];
		for (int i = 0; i < ListTiles.Count; i++)
		{
			pool.Despawn(ListTiles[i].transform);
		}
		for (int i = 0; i < UndoList.Count; i++)
		{
			pool.Despawn(UndoList[i].TransformUndoListItem);
		}
		ListTiles.Clear();
		UndoList.Clear();
		SelectedTile = null;
	}

	//----------
	//  Time and texts
	//----------

	private void Update()
	{
		// Update only runs while the board object is active, so the clock also stops while Hide is
		// in effect.
		if (BoardState == BOARD_STATE.PLAYING)
		{
			TimePlayed += Time.deltaTime;
			if ((int)TimePlayed != shownSecond)
			{
				SetTimeText();
			}
		}
	}

	private void SetTimeText()
	{
		shownSecond = (int)TimePlayed;
		tk2dTextMesh text = SceneMain.Instance.TextTime;
		// Minutes and seconds: 125 s shows as "02:05".
		text.text = string.Format("{0:00}:{1:00}", shownSecond / 60, shownSecond % 60);
		// maxChars is set to the text length each time so the mesh has room for the whole string.
		text.maxChars = text.text.Length;
		text.Commit();
	}

	public void SetMatchesLeftText()
	{
		tk2dTextMesh text = SceneMain.Instance.TextMatchesLeft;
		// The number put in for "#" counts free equal-face pairs, not the pairs left to clear.
		text.text = Globals.TextManager.GetText("matches left").Replace("#", GetMatches().Count.ToString());
		text.maxChars = text.text.Length;
		text.Commit();
	}

	public void UpdateTilesetStates()
	{
		List<Tile> onBoard = GetTilesOnBoard();
		for (int i = 0; i < onBoard.Count; i++)
		{
			// Tiles are darkened only when the option is on and the tile is locked.
			onBoard[i].UpdateSprite(Globals.TheOptions.DarkenLockedTiles && !IsFree(onBoard[i], onBoard));
		}
	}

	//----------
	//  Rules
	//----------

	/// <summary>
	/// Free: no tile of a higher layer overlaps it, and its left or right neighbour place is empty.
	/// </summary>
	private static bool IsFree(Tile tile, List<Tile> among)
	{
		bool left = false;
		bool right = false;
		for (int i = 0; i < among.Count; i++)
		{
			Tile other = among[i];
			// Tiles two or more half-steps apart in Y do not touch this tile and are ignored.
			if (other == tile || Mathf.Abs(other.Y - tile.Y) >= 2)
			{
				continue;
			}
			// A tile on a higher layer within one half-step in X covers this tile, so it is
			// locked.
			if (other.Z > tile.Z && Mathf.Abs(other.X - tile.X) < 2)
			{
				return false;
			}
			if (other.Z == tile.Z)
			{
				// A tile is two half-steps wide: for a tile at X=4, only neighbours at X=2 and X=6
				// on its layer count.
				left |= other.X == tile.X - 2;
				right |= other.X == tile.X + 2;
			}
		}
		return !(left && right);
	}

	private List<Tile> GetTilesOnBoard()
	{
		List<Tile> onBoard = new List<Tile>();
		for (int i = 0; i < ListTiles.Count; i++)
		{
			if (ListTiles[i].IsOnBoard)
			{
				onBoard.Add(ListTiles[i]);
			}
		}
		return onBoard;
	}

	private static List<Tile> GetFree(List<Tile> among)
	{
		List<Tile> free = new List<Tile>();
		for (int i = 0; i < among.Count; i++)
		{
			if (IsFree(among[i], among))
			{
				free.Add(among[i]);
			}
		}
		return free;
	}

	private static List<string> GetFaces(List<Tile> tiles)
	{
		List<string> faces = new List<string>();
		for (int i = 0; i < tiles.Count; i++)
		{
			faces.Add(tiles[i].Face);
		}
		return faces;
	}

	/// <summary>
	/// The free pairs of equal face; with four free tiles of a face that is six pairs.
	/// </summary>
	private List<Tile[]> GetMatches()
	{
		List<Tile> onBoard = GetTilesOnBoard();
		List<Tile> free = GetFree(onBoard);
		List<Tile[]> matches = new List<Tile[]>();
		for (int i = 0; i < free.Count; i++)
		{
			for (int j = i + 1; j < free.Count; j++)
			{
				if (free[i].Face == free[j].Face)
				{
					matches.Add(new Tile[] { free[i], free[j] });
				}
			}
		}
		return matches;
	}

	/// <summary>
	/// Takes free pairs off the tiles until none are left; playing the pairs in this order clears the
	/// board, so giving each pair one face makes a solvable deal. Null when every try got stuck.
	/// </summary>
	private static List<Tile[]> DealPairs(List<Tile> tiles, System.Random rnd)
	{
		// Each attempt works on a copy, so a stuck attempt leaves the tile list untouched; with an
		// odd tile count one tile always stays over and the result is null.
		for (int attempt = 0; attempt < 100; attempt++)
		{
			List<Tile> left = new List<Tile>(tiles);
			List<Tile[]> pairs = new List<Tile[]>();
			while (left.Count >= 2)
			{
				List<Tile> free = GetFree(left);
				if (free.Count < 2)
				{
					break;
				}
				Tile a = free[rnd.Next(free.Count)];
				free.Remove(a);
				// a has been taken out of free, so a tile cannot be paired with itself.
				Tile b = free[rnd.Next(free.Count)];
				left.Remove(a);
				left.Remove(b);
				pairs.Add(new Tile[] { a, b });
			}
			if (left.Count == 0)
			{
				return pairs;
			}
		}
		return null;
	}

	/// <summary>
	/// Fisher-Yates shuffle in place: each position swaps with a random index at or below it.
	/// </summary>
	private static void Mix(IList list, System.Random rnd)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = rnd.Next(i + 1);
			object t = list[i];
			list[i] = list[j];
			list[j] = t;
		}
	}

	/// <summary>
	/// FNV-1a of the board file: the same seed in every run (string.GetHashCode is not).
	/// </summary>
	private static int MakeSeed(string text)
	{
		uint hash = 2166136261;
		foreach (char c in text)
		{
			// The uint arithmetic wraps on overflow, and the mask below keeps the seed
			// non-negative.
			hash = (hash ^ c) * 16777619;
		}
		return (int)(hash & 0x7fffffff);
	}

	//----------
	//  Play
	//----------

	public void TileClicked(Tile tile)
	{
		// Clicks on locked tiles, removed tiles or a board not in play do nothing.
		if (BoardState != BOARD_STATE.PLAYING || !tile.IsOnBoard || !IsFree(tile, GetTilesOnBoard()))
		{
			return;
		}
		ClearHint();
		Tile selected = SelectedTile;
		SetSelected(null);
		// Clicking the selected tile again only deselects it.
		if (selected == tile)
		{
			UpdateTilesetStates();
			return;
		}
		if (selected != null && selected.Face == tile.Face)
		{
			Match(selected, tile);
			return;
		}
		// With QuickMatch, a tile with exactly one free partner matches at once; with none or
		// several, it becomes the selection.
		if (Globals.TheOptions.QuickMatch)
		{
			List<Tile[]> matches = GetMatches();
			List<Tile[]> partners = new List<Tile[]>();
			for (int i = 0; i < matches.Count; i++)
			{
				if (matches[i][0] == tile || matches[i][1] == tile)
				{
					partners.Add(matches[i]);
				}
			}
			if (partners.Count == 1)
			{
				Match(tile, partners[0][0] == tile ? partners[0][1] : partners[0][0]);
				return;
			}
		}
		SetSelected(tile);
		UpdateTilesetStates();
	}

	private void SetSelected(Tile tile)
	{
		if (SelectedTile != null)
		{
			SelectedTile.IsSelected = false;
		}
		SelectedTile = tile;
		if (tile != null)
		{
			tile.IsSelected = true;
		}
	}

	private void ClearHint()
	{
		for (int i = 0; i < ListTiles.Count; i++)
		{
			ListTiles[i].IsHint = false;
		}
	}

	private void Match(Tile a, Tile b)
	{
		AddUndoMatch(a, b);
		LayoutUndoList();
		SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundTileMatch);
		// The matched pair is already off the board here, so zero tiles left means this was the
		// last match.
		bool last = GetTilesOnBoard().Count == 0;
		if (SceneMain.Instance.TheTutorial.IsActive)
		{
			if (last)
			{
				SceneMain.Instance.TheTutorial.LastMatch();
			}
			else
			{
				SceneMain.Instance.TheTutorial.Match();
			}
		}
		// After the finish the tiles are gone, so the refresh and the auto shuffle below are
		// skipped.
		if (last)
		{
			FinishedBoard();
			return;
		}
		UpdateTilesetStates();
		SetMatchesLeftText();
		if (GetMatches().Count == 0)
		{
			Shuffle(true);
		}
	}

	private void AddUndoMatch(Tile a, Tile b)
	{
		// Matched tiles stay in ListTiles, only switched off, so undo and Save can bring them back
		// by slot.
		a.IsOnBoard = false;
		b.IsOnBoard = false;
		a.gameObject.SetActive(false);
		b.gameObject.SetActive(false);
		Transform item = PoolManager.Pools["PoolMain"].Spawn(PrefabUndoListItem);
		item.parent = TransformUndoList;
		// The true includes inactive children; the first two sprites found show the two faces.
		tk2dBaseSprite[] sprites = item.GetComponentsInChildren<tk2dBaseSprite>(true);
		sprites[0].SetSprite(SceneMain.Instance.SpriteCollectionTileset, "tile-" + a.Face);
		sprites[1].SetSprite(SceneMain.Instance.SpriteCollectionTileset, "tile-" + b.Face);
		UndoList.Add(new UndoMatch() { TileA = a, TileB = b, TransformUndoListItem = item, TimeMatched = Time.time });
	}

	/// <summary>
	/// The newest pair on top, at the list's start position.
	/// </summary>
	private void LayoutUndoList()
	{
		for (int i = 0; i < UndoList.Count; i++)
		{
			Transform item = UndoList[i].TransformUndoListItem;
			item.name = "Undo-" + i.ToString().PadLeft(3, '0');
			// The newest pair sits at y 0 and older ones go downward: with three pairs, index 0 is
			// at -60 and index 2 at 0.
			item.localPosition = new Vector3(0, -(UndoList.Count - 1 - i) * UNDO_ITEM_HEIGHT, 0);
		}
	}

	public void SetUndoListVisible(bool visible)
	{
		TransformUndoList.gameObject.SetActive(visible);
	}

	public void SpringUndoListTo(float y)
	{
		Vector3 position = TransformUndoList.localPosition;
		// Tweens only Y over 0.3 s and keeps the list's X and Z.
		Go.to(TransformUndoList, 0.3f, new GoTweenConfig().localPosition(new Vector3(position.x, y, position.z), false).setEaseType(GoEaseType.SineOut));
	}

	public void ButtonUndo()
	{
		if (BoardState != BOARD_STATE.PLAYING || UndoList.Count == 0)
		{
			return;
		}
		// Only the newest match can be undone, and its row goes back to the pool.
		UndoMatch undo = UndoList[UndoList.Count - 1];
		UndoList.RemoveAt(UndoList.Count - 1);
		PoolManager.Pools["PoolMain"].Despawn(undo.TransformUndoListItem);
		undo.TileA.IsOnBoard = true;
		undo.TileB.IsOnBoard = true;
		undo.TileA.gameObject.SetActive(true);
		undo.TileB.gameObject.SetActive(true);
		ClearHint();
		SetSelected(null);
		LayoutUndoList();
		UpdateTilesetStates();
		SetMatchesLeftText();
		if (SceneMain.Instance.TheTutorial.TutorialUndoMessage)
		{
			SceneMain.Instance.TheTutorial.Undoed();
		}
	}

	public void Hint()
	{
		if (BoardState != BOARD_STATE.PLAYING)
		{
			return;
		}
		List<Tile[]> matches = GetMatches();
		// HintsUsed grows only when a pair was actually shown.
		if (matches.Count > 0)
		{
			ClearHint();
			SetSelected(null);
			matches[0][0].IsHint = true;
			matches[0][1].IsHint = true;
			HintsUsed++;
			UpdateTilesetStates();
		}
	}

	/// <summary>
	/// Deals the faces left over the places left, solvably where a deal can be. auto: the board found no match
	/// left (does not count as a shuffle used). False when there is nothing to shuffle.
	/// </summary>
	public bool Shuffle(bool auto)
	{
		List<Tile> onBoard = GetTilesOnBoard();
		if (BoardState != BOARD_STATE.PLAYING || onBoard.Count < 2)
		{
			return false;
		}
		// The seed changes with the matches made and with each shuffle dealt, so repeated shuffles
		// differ.
		System.Random rnd = new System.Random(Seed + UndoList.Count * 31 + ShufflesDealt++);
		List<Tile[]> pairs = DealPairs(onBoard, rnd);
		if (pairs == null)
		{
			// No deal clears the tiles left (two of them lie on each other): they are paired as they come
			Mix(onBoard, rnd);
			pairs = new List<Tile[]>();
			for (int i = 0; i + 1 < onBoard.Count; i += 2)
			{
				// An odd tile left by the fallback pairing is not in pairs and keeps its face.
				pairs.Add(new Tile[] { onBoard[i], onBoard[i + 1] });
			}
		}
		// Equal faces side by side, so each even index starts a pair of one face
		List<string> faces = GetFaces(onBoard);
		faces.Sort(string.CompareOrdinal);
		List<int> order = new List<int>();
		for (int i = 0; i < pairs.Count; i++)
		{
			order.Add(i * 2);
		}
		// order holds the even indices of the sorted faces: with faces a,a,b,b it is 0 and 2, and
		// after mixing each pair takes the face at its index.
		Mix(order, rnd);
		for (int i = 0; i < pairs.Count; i++)
		{
			pairs[i][0].Face = faces[order[i]];
			pairs[i][1].Face = faces[order[i]];
		}
		if (!auto)
		{
			ShufflesUsed++;
		}
		else
		{
			// Automatic shuffles tell the player why and do not count against the third star.
			SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("no more matches"), "shuffle", false, false, null);
		}
		ClearHint();
		SetSelected(null);
		UpdateTilesetStates();
		SetMatchesLeftText();
		return true;
	}

	//----------
	//  Finish
	//----------

	public void FinishedBoard()
	{
		if (BoardState != BOARD_STATE.PLAYING)
		{
			return;
		}
		BoardData data = CurrentBoardData;
		// Capped at 99999 seconds.
		LastSetTime = Mathf.Min((int)TimePlayed, 99999);
		// The first star comes for finishing, the second for finishing within StarTime with no
		// hint, the third for no hint and no shuffle.
		bool[] stars = new bool[] { true, LastSetTime <= StarTime && HintsUsed == 0, HintsUsed == 0 && ShufflesUsed == 0 };
		bool[] newStars = new bool[3];
		int numNewStars = 0;
		for (int i = 0; i < 3; i++)
		{
			newStars[i] = stars[i] && !data.CompletedStars[i];
			// Stars once earned stay earned; newStars marks only those earned this time.
			data.CompletedStars[i] |= stars[i];
			numNewStars += newStars[i] ? 1 : 0;
		}
		// The best time is stored on the first finish or when beaten.
		if (!data.Completed || LastSetTime < data.CompletedTime)
		{
			data.CompletedTime = LastSetTime;
		}
		data.Completed = true;

		// The finished board stays current (the lists mark it) but its tiles go
		DespawnAll();
		BoardState = BOARD_STATE.FINISHED;
		// With the tiles despawned, the count shown is zero.
		SetMatchesLeftText();

		if (numNewStars > 0)
		{
			SceneMain.Instance.TheStarsBehaviour.AddStars(numNewStars);
		}
		Globals.TheGoalManager.BoardCompleted(data);
		Globals.TheSavegame.Save();
		SceneMain.Instance.TheFinishedBehaviour.gameObject.SetActive(true);
		SceneMain.Instance.TheFinishedBehaviour.Show(newStars);
		NorvitiaNetwork.Instance.AskRate(true);
	}

	//----------
	//  Save and load the board in play
	//----------

	public void Save()
	{
		NorvitiaSave save = Globals.TheSavegame.save;
		bool playing = BoardState == BOARD_STATE.PLAYING;
		// When not playing an empty file name is stored, which makes Load find no board.
		save.SetString("s.c.BoardFile", playing ? CurrentBoardData.BoardFile : string.Empty, true);
		if (!playing)
		{
			return;
		}
		List<string> undo = new List<string>();
		for (int i = 0; i < UndoList.Count; i++)
		{
			undo.Add(UndoList[i].TileA.Slot + "-" + UndoList[i].TileB.Slot);
		}
		// Faces of every tile, matched ones too, in slot order; undo pairs as "slotA-slotB" from
		// oldest to newest.
		save.SetString("s.c.Faces", string.Join(",", GetFaces(ListTiles).ToArray()), true);
		save.SetString("s.c.Undo", string.Join(",", undo.ToArray()), true);
		save.SetFloat("s.c.Time", TimePlayed, true);
		save.SetInt("s.c.Hints", HintsUsed, true);
		save.SetInt("s.c.Shuffles", ShufflesUsed, true);
	}

	public void Load(bool checkIcloud)
	{
		NorvitiaSave save = Globals.TheSavegame.save;
		// The board file is read before Clear, and an empty name yields no board.
		BoardData data = FindBoardData(save.GetString("s.c.BoardFile", string.Empty, checkIcloud, false));
		Clear();
		if (data == null || !CreateTiles(data))
		{
			return;
		}
		string[] faces = save.GetString("s.c.Faces", string.Empty, checkIcloud, false).Split(',');
		// A face count that does not match the layout's tile count leaves the board cleared
		// instead of half restored.
		if (faces.Length != ListTiles.Count)
		{
			Clear();
			return;
		}
		for (int i = 0; i < faces.Length; i++)
		{
			ListTiles[i].Face = faces[i];
		}
		foreach (string pair in save.GetString("s.c.Undo", string.Empty, checkIcloud, false).Split(','))
		{
			string[] slots = pair.Split('-');
			// An empty undo string splits into one empty entry, which this check skips.
			if (slots.Length == 2)
			{
				// Replaying the pairs in their saved order rebuilds the undo list with the newest
				// on top.
				AddUndoMatch(ListTiles[int.Parse(slots[0])], ListTiles[int.Parse(slots[1])]);
			}
		}
		TimePlayed = save.GetFloat("s.c.Time", 0, checkIcloud, false);
		HintsUsed = save.GetInt("s.c.Hints", 0, checkIcloud, false, false);
		ShufflesUsed = save.GetInt("s.c.Shuffles", 0, checkIcloud, false, false);
		// Shuffles resume from the used count, since automatic shuffles are not saved.
		ShufflesDealt = ShufflesUsed;
		StartPlaying();
	}

	private BoardData FindBoardData(string file)
	{
		BoardGroupList groups = SceneMain.Instance.TheBoardGroupList;
		if (file == string.Empty)
		{
			return null;
		}
		// The tutorial and daily boards are looked up first, then the full list by index, where a
		// negative index means not found.
		if (groups.TutorialBoardData != null && groups.TutorialBoardData.BoardFile == file)
		{
			return groups.TutorialBoardData;
		}
		if (groups.DailyBoardData != null && groups.DailyBoardData.BoardFile == file)
		{
			return groups.DailyBoardData;
		}
		int index = groups.FindBoardData(file);
		return index >= 0 ? groups.ListAllBoardDataItems[index] : null;
	}
}
