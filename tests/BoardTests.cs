// The board's jobs through the game as the host runs it (tutorial, board list, play, finish, goals) and the rules
// they rest on (free tiles and matches, solvable deals, undo, stars and best time, list numbering, daily, stars count).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using P = NorvitiaPlatform.PlatformType;

public class BoardTests : IDisposable
{
	readonly StringWriter log = new StringWriter();
	readonly TextWriter stderr = Console.Error;

	public BoardTests()
	{
		Console.SetError(log);
	}

	public void Dispose()
	{
		Console.SetError(stderr);
	}

	static Board B { get { return SceneMain.Instance.TheBoard; } }
	static List<Tile> Left() { return B.ListTiles.FindAll(t => t.IsOnBoard); }
	static Tile At(int x, int y, int z) { return B.ListTiles.Find(t => t.X == x && t.Y == y && t.Z == z); }
	static string Text(string key) { return Globals.TextManager.GetText(key); }
	// what the screen shows under path, one object after another: "Item-000 [button]|TextBoardNumber \"1\"|..."
	static string Shown(Game g, string path = "") { return Regex.Replace(g.Show(path), @"\s*\n\s*", "|"); }
	static string Faces(IEnumerable<Tile> tiles) { return string.Join(",", tiles.Select(t => t.Face)); }
	static string Sorted(IEnumerable<Tile> tiles) { return string.Join(",", tiles.Select(t => t.Face).OrderBy(f => f, StringComparer.Ordinal)); }

	// the free-tile rule: no tile lies on it (a higher layer overlapping), and its left or right side is open
	static bool Free(Tile t, List<Tile> among)
	{
		bool left = false, right = false;
		foreach (Tile o in among)
			if (o != t && Math.Abs(o.Y - t.Y) < 2)
			{
				if (o.Z > t.Z && Math.Abs(o.X - t.X) < 2)
					return false;
				left |= o.Z == t.Z && o.X == t.X - 2;
				right |= o.Z == t.Z && o.X == t.X + 2;
			}
		return !(left && right);
	}

	// a way to clear the tiles left (depth first, dead ends remembered), or null when there is none
	static List<Tile[]> Solve(List<Tile> left, HashSet<ulong> dead)
	{
		if (left.Count == 0)
			return new List<Tile[]>();
		ulong key = 0;
		foreach (Tile t in left)
			key |= 1UL << t.Slot;
		if (!dead.Add(key))
			return null;
		List<Tile> free = left.FindAll(t => Free(t, left));
		for (int i = 0; i < free.Count; i++)
			for (int j = i + 1; j < free.Count; j++)
				if (free[i].Face == free[j].Face)
				{
					Tile a = free[i], b = free[j];
					List<Tile[]> rest = Solve(left.FindAll(t => t != a && t != b), dead);
					if (rest != null)
					{
						rest.Insert(0, new Tile[] { a, b });
						return rest;
					}
				}
		return null;
	}

	static List<Tile[]> Solution() { return Solve(Left(), new HashSet<ulong>()); }

	static void Click(Game g, Tile t) { Assert.Equal(string.Empty, g.Run("click Board/" + t.name)); }

	// clicks out the given number of pairs of a solution (all by default)
	static void Play(Game g, int pairs = 999)
	{
		List<Tile[]> path = Solution();
		Assert.NotNull(path);
		foreach (Tile[] pair in path.Take(pairs))
		{
			Click(g, pair[0]);
			Click(g, pair[1]);
		}
	}

	// a new player past the tutorial (played out), so the menus show
	static Game Started(P platform = P.PC)
	{
		return new Game(platform).PlayOut();
	}

	// opens the board list (the game menu, then Boards)
	static void OpenList(Game g)
	{
		if (SceneMain.Instance.TheGameMenuBehaviour.PanelState != NorvitiaPanel.PANEL_STATE.SHOWING)
			Assert.Equal(string.Empty, g.Run("click ButtonMenu"));
		if (SceneMain.Instance.TheBoardGroupList.PanelState != NorvitiaPanel.PANEL_STATE.SHOWING)
			Assert.Equal(string.Empty, g.Run("click PanelLeftGameMenu/ButtonBoards"));
	}

	// the board list's row (0 = daily; groups from 1, then the upsell row) and, for a group, the board's row in it
	static void Choose(Game g, int row, int board = -1)
	{
		OpenList(g);
		Assert.Equal(string.Empty, g.Run("click PanelRightBoardsGroups/Item-" + row.ToString("000")));
		if (board >= 0)
			Assert.Equal(string.Empty, g.Run("click PanelRightBoards/Item-" + board.ToString("000")));
	}

	//----------
	//  Jobs
	//----------

	[Fact]
	public void TutorialPlaysOnFirstLaunchWithItsMessagesToItsEnd()
	{
		using Game g = new Game();
		Assert.Equal(Board.BOARD_TUTORIAL, B.CurrentBoardData.BoardFile);
		g.Run("wait 1");
		Assert.Contains("\"" + Text("tutorial match") + "\"", g.Show("Tutorial"));
		Assert.DoesNotContain("ButtonMenu", g.Show());
		List<Tile[]> path = Solution();
		Assert.Equal(3, path.Count);
		Play(g, 1);
		g.Run("wait 1");
		Assert.Contains(Text("tutorial match"), g.Show("Tutorial"));
		Play(g, 1);
		g.Run("wait 1");
		Assert.Contains("\"" + Text("tutorial last") + "\"", g.Show("Tutorial"));
		Play(g, 1);
		g.Run("wait 1");
		string screen = g.Show();
		Assert.DoesNotContain("TutorialMessage", screen);
		Assert.Contains("Finished", screen);
		Assert.Contains("ButtonMenu [button]", screen);
		Assert.False(SceneMain.Instance.TheTutorial.IsActive);
		// played once: the next start shows the startup panel, not the tutorial
		using Game h = g.Restart();
		Assert.NotEqual(Board.BOARD_STATE.PLAYING, B.BoardState);
		Assert.DoesNotContain("Tutorial", h.Show());
	}

	[Fact]
	public void BoardListShowsDailyGroupsWithProgressAndUpsell()
	{
		using Game g = Started();
		OpenList(g);
		string groups = Shown(g, "PanelRightBoardsGroups/ListParent");
		Assert.Contains("Item-000 [button]|SpriteBackground <sprite #ffffff1a>|TextBoardNumber \"" + Text("daily board") + "\"|SpriteBoard <daily>", groups);
		Assert.Contains("Item-001 [button]|LabelDescription \"" + Text("boards") + " 1-50\"|", groups + "|");
		Assert.Contains("Item-002 [button]|SpriteBackground <sprite #ffffff1a>|TextBoardNumber \"" + Text("more boards") + "\"|SpriteBoard <info>", groups);
		g.Run("click PanelRightBoardsGroups/Item-001");
		Assert.Contains("Item-049 [button]|TextBoardNumber \"50\"|SpriteStar <stars-0>", Shown(g, "PanelRightBoards"));
		Assert.Equal(string.Empty, g.Run("click PanelRightBoards/Item-002"));
		Assert.Equal("standard/003", B.CurrentBoardData.BoardFile);
		Assert.Equal(Board.BOARD_STATE.PLAYING, B.BoardState);
		Assert.DoesNotContain("PanelRightBoards", g.Show());
		Play(g);
		g.Run("wait 1");
		OpenList(g);
		Assert.Contains("LabelProgress \"2%\"", g.Show("PanelRightBoardsGroups/Item-001"));
		g.Run("click PanelRightBoardsGroups/Item-001");
		Assert.Contains("TextBoardNumber \"3\"|TextBestTime \"00:", Shown(g, "PanelRightBoards/Item-002"));
		Assert.Contains("<stars-3>", Shown(g, "PanelRightBoards/Item-002"));
		Choose(g, 0);
		Assert.StartsWith(BoardGroupList.PATH_DAILY, B.CurrentBoardData.BoardFile);
		Choose(g, 2);
		Assert.Equal(NorvitiaPanel.PANEL_STATE.SHOWING, SceneMain.Instance.TheUpgradeBehaviour.PanelState);
	}

	[Fact]
	public void PlayingMatchesFreePairsAndShowsTimeAndMatchesLeft()
	{
		using Game g = Started();
		Choose(g, 1, 0);
		Assert.Equal("standard/001", B.CurrentBoardData.BoardFile);
		Assert.Equal(36, Left().Count);
		// locked tiles are darkened and do not select; a free one does, and a second click lets it go
		Tile under = At(4, 2, 0), closed = At(2, 0, 0), corner = At(0, 0, 0);
		Assert.Contains(under.name + " <ScTileset-classic/tile-" + under.Face + " #999999>", Shown(g, "Board"));
		Click(g, under);
		Click(g, closed);
		Assert.DoesNotContain("-selected", g.Show("Board"));
		Click(g, corner);
		Assert.Contains(corner.name + " <ScTileset-classic/tile-" + corner.Face + "-selected>", Shown(g, "Board"));
		Click(g, corner);
		Assert.DoesNotContain("-selected", g.Show("Board"));
		Tile[] pair = Solution()[0];
		Click(g, pair[0]);
		Click(g, pair[1]);
		string board = g.Show("Board");
		Assert.DoesNotContain(pair[0].name, board);
		Assert.DoesNotContain(pair[1].name, board);
		Assert.Equal(34, Left().Count);
		List<Tile> left = Left();
		List<Tile> free = left.FindAll(t => Free(t, left));
		int matches = free.Sum(a => free.Count(b => b.Slot > a.Slot && b.Face == a.Face));
		Assert.Equal(Text("matches left").Replace("#", matches.ToString()), SceneMain.Instance.TextMatchesLeft.text);
		// time: mm:ss of the time played
		float before = B.TimePlayed;
		g.Run("wait 65");
		Assert.InRange(B.TimePlayed - before, 64.9f, 65.1f);
		Assert.Equal(string.Format("{0:00}:{1:00}", (int)B.TimePlayed / 60, (int)B.TimePlayed % 60), SceneMain.Instance.TextTime.text);
		Assert.StartsWith("01:", SceneMain.Instance.TextTime.text);
		// quick match: a free tile whose free partner is unique goes with it at once
		Globals.TheOptions.QuickMatch = true;
		Tile quick = free.First(a => free.Count(b => b.Face == a.Face) == 2);
		Click(g, quick);
		Assert.False(quick.IsOnBoard);
		Assert.Equal(32, Left().Count);
	}

	[Fact]
	public void PuzzleMenuUndoesHintsShufflesAndRestarts()
	{
		using Game g = Started();
		Choose(g, 1, 0);
		string deal = Faces(B.ListTiles);
		List<Tile[]> path = Solution();
		Play(g, 2);
		Assert.Equal(string.Empty, g.Run("click ButtonPuzzleMenu"));
		string undo = Shown(g, "UndoList");
		Assert.Contains("Undo-001|TileA <ScTileset-classic/tile-" + path[1][0].Face + ">|TileB <ScTileset-classic/tile-" + path[1][1].Face + ">", undo);
		Assert.Contains("Undo-000|TileA <ScTileset-classic/tile-" + path[0][0].Face + ">", undo);
		Assert.Equal(string.Empty, g.Run("click ButtonUndo"));
		Assert.True(path[1][0].IsOnBoard && path[1][1].IsOnBoard);
		Assert.Equal(34, Left().Count);
		Assert.DoesNotContain("Undo-001", g.Show("UndoList"));
		// hint: a free pair of one face lights up
		Assert.Equal(string.Empty, g.Run("click PanelLeftPuzzleMenu/ButtonHint"));
		List<Tile> hinted = Left().FindAll(t => g.Show("Board/" + t.name).Contains("-hint>"));
		Assert.Equal(2, hinted.Count);
		Assert.Equal(hinted[0].Face, hinted[1].Face);
		Assert.True(Free(hinted[0], Left()) && Free(hinted[1], Left()));
		Assert.Equal(1, B.HintsUsed);
		// shuffle: the faces left dealt again, still solvable
		string faces = Faces(Left()), sorted = Sorted(Left());
		g.Run("wait 1");
		Assert.Equal(string.Empty, g.Run("click ButtonPuzzleMenu", "click PanelLeftPuzzleMenu/ButtonShuffle").Trim());
		Assert.Equal(1, B.ShufflesUsed);
		Assert.Equal(sorted, Sorted(Left()));
		Assert.NotEqual(faces, Faces(Left()));
		Assert.NotNull(Solution());
		// restart: the same deal from the start
		g.Run("wait 1");
		Assert.Equal(string.Empty, g.Run("click ButtonPuzzleMenu", "click PanelLeftPuzzleMenu/ButtonRestart").Trim());
		Assert.Equal(deal, Faces(B.ListTiles));
		Assert.Equal(36, Left().Count);
		Assert.Empty(B.UndoList);
		Assert.True(B.TimePlayed < 1.1f && B.HintsUsed == 0 && B.ShufflesUsed == 0);
	}

	[Fact]
	public void FinishingShowsAndKeepsStarsAndTimeAndReachesAGoal()
	{
		using Game g = Started();
		int stars = Globals.TheOptions.StarsCount;
		Choose(g, 1, 0);
		BoardData data = B.CurrentBoardData;
		Play(g);
		g.Run("wait 3");
		Assert.Equal(Board.BOARD_STATE.FINISHED, B.BoardState);
		int time = B.LastSetTime;
		Assert.InRange(time, 30, 40);
		string time36 = string.Format("{0:00}:{1:00}", time / 60, time % 60);
		Assert.Contains("StarCompleted1 <sprite>|StarCompleted2 <sprite>|StarCompleted3 <sprite>|LabelTime \"" + Text("no hint") + "\\n03:00\"|"
			+ "LabelLastStar \"" + Text("no hint") + "\\n" + Text("shuffle") + "\"|TextTime \"" + time36 + "\"", Shown(g, "Finished"));
		Assert.True(data.Completed && data.CompletedTime == time && data.GetNumCompletedStars() == 3);
		// the first finished board reaches the first goal (and the first with all stars): each pays its stars as it shows
		Assert.Contains("\"" + Text("goal reached") + "\\n" + Globals.TheGoalManager.ListGoals[0].GetText() + "\"", g.Show("PanelPopupMessage"));
		Assert.Equal(stars + 3 + 5, Globals.TheOptions.StarsCount);
		g.Run("wait 5");
		Assert.Equal(stars + 3 + 5 + 5, Globals.TheOptions.StarsCount);
		Assert.Contains("Got Achievement - 1", log.ToString());
		// no rating asked on a build that is not a rate build
		Assert.Equal(0, Globals.TheOptions.RateAskCount);
		// kept over a restart
		using Game h = g.Restart();
		Assert.Equal(stars + 13, Globals.TheOptions.StarsCount);
		data = SceneMain.Instance.TheBoardGroupList.ListAllBoardDataItems[0];
		Assert.True(data.Completed && data.CompletedTime == time && data.GetNumCompletedStars() == 3);
		Assert.True(Globals.TheGoalManager.ListGoals[0].Obtained);
		Choose(h, 1);
		Assert.Contains("TextBoardNumber \"1\"|TextBestTime \"" + time36 + "\"|SpriteStar <stars-3>|SpriteClock", Shown(h, "PanelRightBoards/Item-000"));
	}

	[Fact]
	public void RateBuildAsksForARatingAfterEnoughFinishes()
	{
		using Game g = new Game(P.GooglePlay);
		OnlineOptions.showrating = 1;
		Globals.TheOptions.RateAskCount = NorvitiaNetwork.ASKRATE_COUNT - 2;
		Play(g);
		g.Run("wait 2");
		Assert.Equal(NorvitiaNetwork.ASKRATE_COUNT - 1, Globals.TheOptions.RateAskCount);
		Assert.DoesNotContain("LabelMessageRate", g.Show());
		Choose(g, 1, 0);
		Play(g);
		g.Run("wait 2");
		Assert.Contains("LabelMessageRate \"" + Text("rate message").Replace("#", "10") + "\"", g.Show("PanelMessageBox"));
	}

	[Fact]
	public void GoalsPanelShowsProgressAndReachedGoalsAreReported()
	{
		using Game g = Started();
		Globals.TheGoalManager.NumCompletedBoards = 9;
		Choose(g, 1, 0);
		Play(g);
		// goals 1 and 2 (1 and 10 boards) and 7 (a board with all stars) are reached
		g.Run("wait 15");
		Assert.Equal(string.Empty, g.Run("click ButtonMenu", "click ButtonGoals").Trim());
		string goals = Shown(g, "PanelRightGoals");
		Assert.Contains("Goal-002|LabelDescription \"" + Globals.TheGoalManager.ListGoals[1].GetText() + "\"|LabelProgress \"10/10  +10\"|SpriteObtained <sprite>|Goal-003", goals);
		Assert.Contains("LabelProgress \"10/100  +25\"|Goal-004|", goals);
		Assert.Contains("LabelProgress \"1/1  +5\"|SpriteObtained <sprite>|Goal-008|", goals);
		Assert.Contains("LabelProgress \"1/10  +10\"|Goal-009|", goals);
	}

	//----------
	//  Rules
	//----------

	[Fact]
	public void OnlyFreeTilesSelectAndOnlyEqualFacesMatch()
	{
		using Game g = Started();
		Choose(g, 1, 0);
		// every face its own but for the tiles below (the shared layout: rows y 0-6 x 0-10, layer 1 y 2-4 x 2-8, layer 2 x 4-6)
		B.ListTiles.ForEach(t => t.Face = "f" + t.Slot);
		At(0, 0, 0).Face = At(0, 6, 0).Face = "east";
		At(10, 0, 0).Face = "west";
		At(2, 2, 1).Face = At(8, 2, 1).Face = "blue";
		At(0, 4, 0).Face = At(10, 4, 0).Face = At(10, 6, 0).Face = "green";
		B.UpdateTilesetStates();
		Globals.TheOptions.QuickMatch = false;
		// a layer's end tiles select and match; then one with a tile on it (its left side open) and ones with both
		// sides closed (nothing on it) do not select
		Click(g, At(2, 2, 1));
		Assert.True(At(2, 2, 1).IsSelected);
		Click(g, At(8, 2, 1));
		Assert.False(At(2, 2, 1).IsOnBoard || At(8, 2, 1).IsOnBoard);
		Click(g, At(4, 2, 1));
		Click(g, At(2, 2, 0));
		Click(g, At(2, 0, 0));
		Assert.Empty(B.ListTiles.FindAll(t => t.IsSelected));
		// different faces do not match: the second is selected instead
		Click(g, At(0, 0, 0));
		Click(g, At(10, 0, 0));
		Assert.True(At(0, 0, 0).IsOnBoard && At(10, 0, 0).IsOnBoard && At(10, 0, 0).IsSelected && !At(0, 0, 0).IsSelected);
		Click(g, At(0, 0, 0));
		Click(g, At(0, 6, 0));
		Assert.False(At(0, 0, 0).IsOnBoard || At(0, 6, 0).IsOnBoard);
		// its left side open now, the next one in the row selects
		Click(g, At(2, 0, 0));
		Assert.True(At(2, 0, 0).IsSelected);
		// quick match with two free partners only selects
		Globals.TheOptions.QuickMatch = true;
		Click(g, At(0, 4, 0));
		Assert.True(At(0, 4, 0).IsSelected && At(10, 4, 0).IsOnBoard && At(10, 6, 0).IsOnBoard);
		Assert.Equal(2, B.UndoList.Count);
	}

	[Theory]
	[InlineData("standard/001")]
	[InlineData("premium/premium-037")]
	[InlineData("daily/daily-042")]
	[InlineData("standard/tutorial")]
	public void EachBoardFileDealsTheSameSolvableBoard(string file)
	{
		using Game g = Started();
		B.StartBoard(new BoardData { BoardFile = file });
		string deal = Faces(B.ListTiles);
		B.StartBoard(new BoardData { BoardFile = file });
		Assert.Equal(deal, Faces(B.ListTiles));
		if (file == Board.BOARD_TUTORIAL)
		{
			// the same in another run of the program (a seed from string.GetHashCode would differ)
			string dir = Path.Combine(g.Dir, "other");
			System.Diagnostics.Process p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("dotnet",
				"\"" + typeof(Scenes).Assembly.Location + "\" --data \"" + dir + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true });
			p.StandardInput.Write("show Board\nquit\n");
			p.StandardInput.Close();
			string shown = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(30000));
			Assert.Equal(deal, string.Join(",", Regex.Matches(shown, "/tile-([^ >]+)").Select(m => m.Groups[1].Value)));
		}
		B.StartBoard(new BoardData { BoardFile = file + "0" });
		Assert.NotEqual(deal, Faces(B.ListTiles));
		B.StartBoard(new BoardData { BoardFile = file });
		Assert.All(B.ListTiles.GroupBy(t => t.Face), k => Assert.Equal(0, k.Count() % 2));
		Play(g);
		Assert.Equal(Board.BOARD_STATE.FINISHED, B.BoardState);
		Assert.Equal(0, B.ShufflesUsed);
	}

	[Fact]
	public void ShufflesKeepTheBoardSolvableAndOneWithoutMatchesShufflesItself()
	{
		using Game g = Started();
		Choose(g, 1, 0);
		// faces dealt (by a fixed seed) so that one free pair is left and none after it: matching it shuffles
		System.Random rnd = new System.Random(7);
		List<Tile> left = Left();
		for (int tries = 0; ; tries++)
		{
			List<int> kinds = Enumerable.Range(0, left.Count).Select(n => n / 2).OrderBy(n => rnd.Next()).ToList();
			for (int i = 0; i < left.Count; i++)
				left[i].Face = "f" + kinds[i];
			List<Tile> free = left.FindAll(t => Free(t, left));
			List<Tile> pair = free.FindAll(a => free.Count(b => b.Face == a.Face) == 2);
			List<Tile> after = left.Except(pair).ToList();
			List<Tile> freeAfter = after.FindAll(t => Free(t, after));
			if (pair.Count == 2 && free.Count(a => free.Count(b => b.Face == a.Face) > 1) == 2 && freeAfter.GroupBy(t => t.Face).All(k => k.Count() == 1))
			{
				string sorted = Sorted(after);
				Click(g, pair[0]);
				Click(g, pair[1]);
				Assert.Contains("\"" + Text("no more matches") + "\"", g.Show("PanelPopupMessage"));
				Assert.Equal(0, B.ShufflesUsed);
				Assert.Equal(sorted, Sorted(Left()));
				Assert.NotNull(Solution());
				break;
			}
			Assert.True(tries < 1000);
		}
		// two tiles left on each other: no deal clears them, and the faces are dealt all the same
		Tile low = B.ListTiles.First(t => B.ListTiles.Any(u => u.X == t.X && u.Y == t.Y && u.Z == t.Z + 1));
		Tile high = At(low.X, low.Y, low.Z + 1);
		B.ListTiles.ForEach(t => t.IsOnBoard = t == low || t == high);
		low.Face = "f1";
		high.Face = "f2";
		Assert.True(B.Shuffle(false));
		Assert.Equal(low.Face, high.Face);
	}

	[Fact]
	public void UndoPutsTheLastPairBackAndTheBoardInPlayIsKept()
	{
		using Game g = Started();
		Choose(g, 1, 0);
		Play(g, 3);
		Assert.Equal(string.Empty, g.Run("click ButtonPuzzleMenu", "click PanelLeftPuzzleMenu/ButtonHint").Trim());
		// the board in play, its undo list, time and hints come back on the next start
		string faces = Faces(B.ListTiles);
		string slots = string.Join(",", Left().Select(t => t.Slot));
		float time = B.TimePlayed;
		using Game h = g.Restart();
		Assert.Equal(Board.BOARD_STATE.PLAYING, B.BoardState);
		Assert.Equal("standard/001", B.CurrentBoardData.BoardFile);
		Assert.Same(SceneMain.Instance.TheBoardGroupList.ListAllBoardDataItems[0], B.CurrentBoardData);
		Assert.Equal(faces, Faces(B.ListTiles));
		Assert.Equal(slots, string.Join(",", Left().Select(t => t.Slot)));
		Assert.InRange(B.TimePlayed, time, time + 1.1f);
		Assert.Equal(1, B.HintsUsed);
		Assert.Equal(string.Empty, h.Run("click ButtonPuzzleMenu", "click ButtonUndo", "click ButtonUndo", "click ButtonUndo").Trim());
		Assert.Equal(36, Left().Count);
		Assert.Empty(B.UndoList);
		Assert.Equal(faces, Faces(B.ListTiles));
	}

	[Fact]
	public void StarsAreAddedUpAndTheBestTimeKeptInThePackedSaveInt()
	{
		// the packed int: star 2, 1, 0 as the 10^8, 10^7, 10^6 digits, the time below; -1 is unplayed
		for (int stars = 0; stars < 8; stars++)
			foreach (int seconds in new int[] { 0, 95, 99999 })
			{
				BoardData a = new BoardData { CompletedTime = seconds, CompletedStars = new bool[] { (stars & 1) != 0, (stars & 2) != 0, (stars & 4) != 0 } };
				BoardData b = new BoardData();
				b.SetSaveInt(a.GetSaveInt());
				Assert.True(b.Completed && b.CompletedTime == seconds && b.CompletedStars.SequenceEqual(a.CompletedStars));
			}
		BoardData c = new BoardData { CompletedTime = 95, CompletedStars = new bool[] { true, false, true } };
		Assert.Equal(101000095, c.GetSaveInt());
		c.SetSaveInt(-1);
		Assert.True(!c.Completed && c.CompletedTime == -1 && c.GetNumCompletedStars() == 0);
		// played: with a hint (star 0), slowly without (stars 0 and 2, time kept), fast with a shuffle (star 1, time taken)
		using Game g = Started();
		Globals.TheGoalManager.ListGoals.ForEach(k => k.Obtained = true);
		int count = Globals.TheOptions.StarsCount;
		Choose(g, 1, 0);
		BoardData data = B.CurrentBoardData;
		B.TimePlayed = 100;
		Assert.Equal(string.Empty, g.Run("click ButtonPuzzleMenu", "click PanelLeftPuzzleMenu/ButtonHint").Trim());
		Play(g);
		int first = B.LastSetTime;
		Assert.True(data.CompletedStars.SequenceEqual(new bool[] { true, false, false }) && data.CompletedTime == first && first > 100);
		Assert.Equal(count + 1, Globals.TheOptions.StarsCount);
		Choose(g, 1, 0);
		B.TimePlayed = 500;
		Play(g);
		g.Run("wait 2");
		Assert.True(data.CompletedStars.SequenceEqual(new bool[] { true, false, true }) && data.CompletedTime == first);
		Assert.Equal(count + 2, Globals.TheOptions.StarsCount);
		Assert.Contains("StarCompleted1 <sprite>|StarCompleted3 <sprite>|LabelTime", Shown(g, "Finished"));
		Choose(g, 1, 0);
		Assert.True(B.Shuffle(false));
		Play(g);
		Assert.True(data.GetNumCompletedStars() == 3 && data.CompletedTime == B.LastSetTime && B.LastSetTime < first);
		Assert.Equal(count + 3, Globals.TheOptions.StarsCount);
		using Game h = g.Restart();
		Assert.Equal(111000000 + data.CompletedTime, Globals.TheSavegame.save.GetInt("s.b.standard-001", -1, false, false, false));
		Assert.Equal(data.GetSaveInt(), SceneMain.Instance.TheBoardGroupList.ListAllBoardDataItems[0].GetSaveInt());
	}

	[Fact]
	public void BoardListNumbersEveryPackOnAndShowsGroupPercentages()
	{
		using Game g = Started();
		BoardGroupList list = SceneMain.Instance.TheBoardGroupList;
		Globals.TheOptions.DidRate = Globals.TheOptions.KulKar = Globals.TheOptions.KulKar2 = true;
		list.ForceSetup();
		List<BoardData> all = list.ListAllBoardDataItems;
		Assert.Equal(910, all.Count);
		Assert.Equal(Enumerable.Range(1, 910), all.Select(d => d.BoardNumber));
		Assert.Equal(910, all.Select(d => d.BoardFile).Distinct().Count());
		Assert.Equal("standard/001 standard/050 premium/premium-001 rate/rate-001 premium/premium-051 premium/premium-250 premium2/premium2-001 new/new-001 new/new-400",
			string.Join(" ", new int[] { 1, 50, 51, 101, 111, 310, 311, 511, 910 }.Select(n => all[n - 1].BoardFile)));
		Assert.Equal("101 111 311", list.rateBoardNum + " " + list.pack1BoardNum + " " + list.pack2BoardNum);
		Assert.Equal(110, list.FindBoardData("premium/premium-051"));
		Assert.Equal(-1, list.FindBoardData("premium/premium-251"));
		// stars: one in 1-100 (shown as 1%), all in 101-200, half in 201-300, none in 901-910
		all[0].CompletedStars[0] = true;
		all.GetRange(100, 100).ForEach(d => d.CompletedStars = new bool[] { true, true, true });
		all.GetRange(200, 50).ForEach(d => d.CompletedStars = new bool[] { true, true, true });
		OpenList(g);
		string shown = Shown(g, "PanelRightBoardsGroups/ListParent") + "|";
		string boards = Text("boards");
		Assert.Contains("Item-001 [button]|LabelDescription \"" + boards + " 1-100\"|LabelProgress \"1%\"|", shown);
		Assert.Contains("Item-002 [button]|SpriteBackground <sprite #ffffff1a>|LabelDescription \"" + boards + " 101-200\"|LabelProgress \"^cFF0F100%\"|", shown);
		Assert.Contains("LabelDescription \"" + boards + " 201-300\"|LabelProgress \"50%\"|", shown);
		Assert.Contains("Item-010 [button]|SpriteBackground <sprite #ffffff1a>|LabelDescription \"" + boards + " 901-910\"|", shown);
		Assert.Contains("Item-011 [button]|TextBoardNumber \"" + Text("more boards"), shown);
		Assert.Equal(string.Empty, g.Run("click PanelRightBoardsGroups/Item-010"));
		Assert.Contains("Item-009 [button]|TextBoardNumber \"910\"|", Shown(g, "PanelRightBoards") + "|");
		Assert.Equal(string.Empty, g.Run("click PanelRightBoards/Item-009"));
		Assert.Equal("new/new-400", B.CurrentBoardData.BoardFile);
	}

	static int Day(int offset)
	{
		DateTime d = DateTime.Now.AddDays(offset);
		return d.Year * 10000 + d.Month * 100 + d.Day;
	}

	[Fact]
	public void DailyBoardStartsAgainOnANewDayAndCountsDaysInARow()
	{
		using Game g = Started();
		BoardGroupList list = SceneMain.Instance.TheBoardGroupList;
		Assert.Equal(Day(0), Globals.GetTodaysDateAsInt());
		int today = list.GetTodaysDailyBoard(0);
		Assert.Equal(BoardGroupList.PATH_DAILY + (today + 1).ToString("000"), list.DailyBoardData.BoardFile);
		Assert.Equal(today, list.GetTodaysDailyBoard(BoardGroupList.NUM_DAILY));
		Assert.Equal((today + 1) % BoardGroupList.NUM_DAILY, list.GetTodaysDailyBoard(1));
		Choose(g, 0);
		Assert.Same(list.DailyBoardData, B.CurrentBoardData);
		Play(g);
		GoalManager goals = Globals.TheGoalManager;
		Assert.Equal("1 1 " + Day(0), goals.NumCompletedBoards + " " + goals.NumCompletedDailyExclusivesInRow + " " + goals.LastDailyDay);
		// the same day it stays done; a new day's daily (its result deleted) is unplayed, also after that day's restarts
		using Game h = g.Restart();
		Assert.True(SceneMain.Instance.TheBoardGroupList.DailyBoardData.Completed);
		Globals.TheOptions.LastDailyDay = Day(-1);
		Globals.TheSavegame.Save();
		using Game i = h.Restart();
		Assert.False(SceneMain.Instance.TheBoardGroupList.DailyBoardData.Completed);
		using Game j = i.Restart();
		BoardData daily = SceneMain.Instance.TheBoardGroupList.DailyBoardData;
		Assert.False(daily.Completed);
		OpenList(j);
		Assert.Contains("TextBoardNumber \"" + Text("daily board") + "\"|SpriteBoard <daily>|SpriteStar <stars-0>|", Shown(j, "PanelRightBoardsGroups/Item-000") + "|");
		// days in a row: the day after the last one adds to the streak (3 reaches goal 4), the same day changes nothing,
		// a day left out starts again, and other boards do not count
		goals = Globals.TheGoalManager;
		goals.LastDailyDay = Day(-1);
		goals.NumCompletedDailyExclusivesInRow = 2;
		goals.BoardCompleted(daily);
		Assert.Equal(3, goals.NumCompletedDailyExclusivesInRow);
		Assert.True(goals.ListGoals[3].Obtained && !goals.ListGoals[4].Obtained);
		goals.BoardCompleted(daily);
		Assert.Equal(3, goals.NumCompletedDailyExclusivesInRow);
		goals.LastDailyDay = Day(-2);
		goals.BoardCompleted(SceneMain.Instance.TheBoardGroupList.ListAllBoardDataItems[0]);
		Assert.Equal(3, goals.NumCompletedDailyExclusivesInRow);
		goals.BoardCompleted(daily);
		Assert.Equal("1 " + Day(0), goals.NumCompletedDailyExclusivesInRow + " " + goals.LastDailyDay);
	}

	[Fact]
	public void StarsCountKeepsItsSumThroughItsHistoryAndASave()
	{
		foreach (int start in new int[] { 0, 7 })
		{
			Options o = new Options();
			o.StarsCount = start;
			Assert.Equal(start, o.StarsCount);
			int expected = start;
			// more changes than the history holds, up and down
			for (int i = 1; i <= 30; i++)
			{
				expected += i % 4 == 0 ? -i : i;
				o.StarsCount = expected;
				Assert.Equal(expected, o.StarsCount);
			}
		}
		using Game g = Started();
		Globals.TheOptions.StarsCount += 40;
		int stars = Globals.TheOptions.StarsCount;
		using Game h = g.Restart();
		Assert.Equal(stars, Globals.TheOptions.StarsCount);
		h.Run("wait 1");
		Assert.Contains("LabelStars \"" + stars + "\"", h.Show("Stars"));
	}
}
