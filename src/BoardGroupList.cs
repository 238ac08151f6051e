/*
 * Builds the ordered list of board data from the options that unlock each pack, loads and saves
 * each board's progress, and shows the list as a scrollable column. The column has today's daily
 * board first, then one row per block of up to NUM_GROUP_ITEMS boards with its star percentage,
 * then an upsell row. Load runs Setup once until ForceSetup clears hasRunSetup. Setup ends with
 * ShowList, which OnShow also calls to rebuild the rows. Group rows are spawned from the pool and
 * despawned on each rebuild, while the daily and upsell items are spawned once and passed back for
 * reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BoardGroupList : NorvitiaPanel {

	public const string BOARD_UPSELL = "upsell";
	
	public const string PATH_DAILY = "daily/daily-";
	public const int NUM_DAILY = 120;
	
	public const int NUM_RATE = 10;
	public const int NUM_STANDARD = 50;
	public const int NUM_NEW = 400;
	public const int NUM_PREMIUM_FREE = 50;
	public const int NUM_PREMIUM = 200;
	public const int NUM_PREMIUM2 = 200;
	public const int NUM_GROUP_ITEMS = 100;
	public const float ITEM_HEIGHT = 50.0f;
	public const float LIST_OFFSET = 40.0f;
		
	public tk2dSlicedSprite SpriteBackground;
	public tk2dUIScrollbar Scrollbar;
	public Transform PrefabBoardItem;
	public Transform PrefabBoardGroupItem;
	public Transform TransformListParent;
	public tk2dUIScrollableArea ScrollableArea;
	public BoxCollider ColliderScrollableArea;
	
	/// <summary>
	/// Every regular board in display order; index i holds the board whose BoardNumber is i+1. The
	/// daily, tutorial and upsell boards are kept outside this list.
	/// </summary>
	public List<BoardData> ListAllBoardDataItems = new List<BoardData>();
		
	public BoardData TutorialBoardData;
	public static Color ITEM_UNSELECTED_1 = new Color(1,1,1,0.1f);
	public static Color ITEM_UNSELECTED_2 = new Color(1,1,1,0f);
	
	public BoardData DailyBoardData;
	public BoardData UpsellBoardData;
	
	/// <summary>
	/// Only group rows are tracked here, so DespawnItems returns them to the pool while the daily
	/// and upsell items survive rebuilds.
	/// </summary>
	private List<Transform> ListSpawnedItems = new List<Transform>();
	private BoardItem DailyBoardItem;
	private BoardItem UpsellBoardItem;
	private bool hasCreatedBoardItems = false;
	
	/// <summary>
	/// One-based number of the first board in the rate pack, or -1 when that pack was not added;
	/// the two pack fields below work the same way.
	/// </summary>
	public int rateBoardNum = -1;	
	public int pack1BoardNum = -1;	
	public int pack2BoardNum = -1;
	public bool hasRunSetup = false;
	
	//----------
	//  Protected funcs (NorvitiaPanel)
	//----------	
	
	public override Transform GetPanelTransform() {
		return SceneMain.Instance.TransformPanelRightBoardsGroups;
	}
	
	public override PANEL_TYPE GetPanelType() {
		return PANEL_TYPE.MAIN;
	}
	
	public override bool HasAds() {
		return false;
	}
	
	//----------
	//  Create a couple board items to be used for daily and upsell
	//----------
	
	private void CreateBoardItems() {
		// Runs once. The two items start inactive and are handed to the board list's CreateItem on
		// each rebuild.
		if (!hasCreatedBoardItems) {
			SpawnPool pool = PoolManager.Pools["PoolMain"];
			Transform aspawn = pool.Spawn(PrefabBoardItem);
			DailyBoardItem = aspawn.GetComponent<BoardItem>();
			DailyBoardItem.trans.gameObject.SetActive(false);
			DailyBoardItem.trans.parent = TransformListParent;
			aspawn = pool.Spawn(PrefabBoardItem);
			UpsellBoardItem = aspawn.GetComponent<BoardItem>();
			UpsellBoardItem.trans.gameObject.SetActive(false);
			UpsellBoardItem.trans.parent = TransformListParent;
			hasCreatedBoardItems = true;
		}
	}
	
	//----------
	//  Public funcs mostly dealing with data
	//----------
	
	public void ForceSetup() {
		// Clearing the flag makes Load rerun Setup, which rebuilds the list from the current
		// options before any progress is read.
		hasRunSetup = false;
		Load(false);
	}
	
	public void Load(bool checkIcloud) {
		// Setup has to run first so the list exists; each board then reads its own key.
		if (!hasRunSetup) {
			Setup();
		}
		for (int i = 0; i < ListAllBoardDataItems.Count; i++) {
			BoardData theData = ListAllBoardDataItems[i];
			theData.Load(checkIcloud);
		}
	}
	
	public void Save() {
		for (int i = 0; i < ListAllBoardDataItems.Count; i++) {
			BoardData theData = ListAllBoardDataItems[i];
			theData.Save();
		}
		// The daily board is outside the list, so it is saved separately.
		if (DailyBoardData != null) {
			DailyBoardData.Save();
		}
	}
	
	public void ClearBoards() {
		for (int i = 0; i < ListAllBoardDataItems.Count; i++) {
			BoardData theData = ListAllBoardDataItems[i];
			if (theData != null) {
				theData.ClearBoard();
				theData.ClearSave();
			}
		}
		if (DailyBoardData != null) {
			DailyBoardData.ClearBoard();
			DailyBoardData.ClearSave();
		}
	}
	
	public int GetTodaysDailyBoard(int offset) {
		// Whole days since a fixed start, plus offset plus one, wrapped to 0..NUM_DAILY-1. For
		// example, 119 elapsed days with offset 0 gives 120 % 120 = 0, which maps to the file
		// "daily/daily-001".
		return (int)((DateTime.Now - new DateTime(2014, 1, 1)).TotalDays + offset + 1) % NUM_DAILY;
	}
	
	public int GetBoardPack1Num() {
		if (Globals.HasLimitedStandardBoards()) {
			return NUM_STANDARD * 13;
		} else {
			return NUM_PREMIUM;
		}
	}
	
	public int GetBoardPack2Num() {
		return NUM_PREMIUM;
	}
	
	//----------
	//  Create List (data)
	//----------
	
	private void Setup() {
		CreateBoardItems();
	
		int todaysDaily = GetTodaysDailyBoard(0);
		
		TutorialBoardData = new BoardData();
		TutorialBoardData.BoardItem = null;
		TutorialBoardData.BoardFile = "standard/tutorial";
		
		UpsellBoardData = new BoardData() {
			BoardItem = null,
			BoardFile = BOARD_UPSELL,
		};
		
		DailyBoardData = new BoardData();
		DailyBoardData.BoardItem = null;
		DailyBoardData.BoardFile = PATH_DAILY + (todaysDaily+1).ToString().PadLeft(3, '0');
		DailyBoardData.IsDailyExclusive = true;
		// The daily board is loaded here and then wiped if the stored last daily day is not today,
		// so a result from an earlier day does not carry over. Today is then recorded.
		DailyBoardData.Load(false);

		if (Globals.TheOptions.LastDailyDay != Globals.GetTodaysDateAsInt()) {
			string boardFile = DailyBoardData.BoardFile.Replace("/", "-");
			NorvitiaSave save = new NorvitiaSave();
			save.DeleteKey("s.b." + boardFile);
			DailyBoardData.ClearBoard();
		}
		Globals.TheOptions.LastDailyDay = Globals.GetTodaysDateAsInt();
		
		//Regular ol' boards
		ListAllBoardDataItems.Clear();
		// The list is emptied first so repeated setups do not duplicate boards. Standard boards
		// always come first and take numbers 1 to 50.
		AddBoardData("standard/", 0, NUM_STANDARD, false);

		if (!Globals.HasLimitedStandardBoards() || Globals.TheOptions.KulKar) {
			AddBoardData("premium/premium-", 0, NUM_PREMIUM_FREE, false);
		}
		
		//Additional boards (rate)
		if (Globals.TheOptions.DidRate) {
			// Recorded before the pack is added, so with 100 boards already listed the first rate
			// board is number 101.
			rateBoardNum = ListAllBoardDataItems.Count+1;
			AddBoardData("rate/rate-", 0, NUM_RATE, true);
		}
		
		//Additional boards by purchse
		if (Globals.TheOptions.KulKar) {
			pack1BoardNum = ListAllBoardDataItems.Count+1;
			// Continues the premium files after the free ones, adding premium-051 through
			// premium-250.
			AddBoardData("premium/premium-", NUM_PREMIUM_FREE, NUM_PREMIUM_FREE+NUM_PREMIUM, true);
		}

		//Additional boards by purchse (2)
		if (Globals.TheOptions.KulKar2) {
			pack2BoardNum = ListAllBoardDataItems.Count+1;
			AddBoardData("premium2/premium2-", 0, NUM_PREMIUM2, true);
		}
		
		//"New" boards - Backstop
		if (!Globals.HasLimitedStandardBoards() || Globals.TheOptions.KulKar) {
			AddBoardData("new/new-", 0, NUM_NEW, true);
		}
		
		ShowList();
	}
	
	private void AddBoardData(string path, int startNum, int endNum, bool isNew) {
		// File numbers are one-based and padded to three digits; for example, "rate/rate-" with i
		// = 0 gives "rate/rate-001". BoardNumber is the one-based position in the whole list.
		for (int i = startNum; i < endNum; i++) {
			BoardData theData = new BoardData() {
				BoardFile = path + (i+1).ToString().PadLeft(3, '0'),
				BoardNumber = ListAllBoardDataItems.Count+1,
				IsNew = isNew,
			};
			ListAllBoardDataItems.Add(theData);
		}
	}
	
	//----------
	//  Display List
	//----------
	
	public void DespawnItems() {
		SpawnPool pool = PoolManager.Pools["PoolMain"];
		for (int i = 0; i < ListSpawnedItems.Count; i++) {
			pool.Despawn(ListSpawnedItems[i]);
		}
		ListSpawnedItems.Clear();
	}
	
	public void ShowList() {
		int counter = 0;
		float y = 0;
	
		// Old group rows go back to the pool before new ones are spawned.
		DespawnItems();
		
		CreateSpecialItem(true, false, 0, y);
		y -= ITEM_HEIGHT;
		counter++;
		
		// i is the one-based first board of each group and endPos its last, capped at the list
		// size. For example, 250 boards give the ranges 1-100, 101-200 and 201-250.
		for (int i = 1, icount = ListAllBoardDataItems.Count; i < icount; i += NUM_GROUP_ITEMS) {
			int endPos = i+(NUM_GROUP_ITEMS-1);
			if (endPos > icount) {
				endPos = icount;
			}
			BoardGroupItem item = CreateItem(i, endPos, counter, y);
			y -= ITEM_HEIGHT;
			counter++;
			// Converts the range to zero-based indices so each board in it points at its group
			// row.
			for (int j = i-1; j < endPos; j++) {
				ListAllBoardDataItems[j].BoardGroupItem = item;
			}
			if (i == 1) {
				SceneMain.Instance.TheBoardList.boardGroupItem = item;
			}
		}

		CreateSpecialItem(false, true, counter, y);
		y -= ITEM_HEIGHT;
		counter++;

		//Size the scrollable area to fit the new set of items
		ScrollableArea.ContentLength = ITEM_HEIGHT*counter+47.0f; //Should be BoardItemsHeight, not 47, but it was working with 47.
		ScrollableArea.VisibleAreaLength = SceneMain.Instance.tk2dCameraGame.ScreenExtents.height - LIST_OFFSET;

		//Reset the scrollable area so it can react to the current board.
		Scrollbar.WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 25.0f / ScrollableArea.ContentLength;
		// Highlights the row that holds the current board.
		if (SceneMain.Instance.TheBoardList.CurrentBoardData != null && SceneMain.Instance.TheBoardList.CurrentBoardData.BoardGroupItem != null) {
			SceneMain.Instance.TheBoardList.CurrentBoardData.BoardGroupItem.SpriteBackground.color = BoardList.ITEM_SELECTED;
			SceneMain.Instance.TheBoardList.CurrentBoardData.BoardGroupItem.SpriteBackground.gameObject.SetActive(true);
			if (Scrollbar != null && Scrollbar.gameObject.activeInHierarchy) {
				// The group's row index: the daily row comes before the groups.
				int position = ListSpawnedItems.IndexOf(SceneMain.Instance.TheBoardList.CurrentBoardData.BoardGroupItem.trans) + 1;
				// Scrolls down one row height per group before the current one; the third group
				// gives position 3 and a shift of 100. A group row not found gives IndexOf -1,
				// position 0 and no shift.
				ScrollableArea.contentContainer.transform.SetY(ITEM_HEIGHT * (position <= 1 ? 0 : position - 1));
				ScrollableArea.UpdateScrollbarPosition();
			}
		}
		
		hasRunSetup = true;
	}
	
	public void CreateSpecialItem(bool isDaily, bool isUpsell, int counter, float y) {
		if (isDaily) {
			int todaysDaily = GetTodaysDailyBoard(0);
			string oldPath = DailyBoardData.BoardFile;
			DailyBoardData.BoardFile = PATH_DAILY + (todaysDaily+1).ToString().PadLeft(3, '0');
			// A new day's file clears the in-memory result before the reused item is filled in.
			if (DailyBoardData.BoardFile != oldPath) {
				DailyBoardData.ClearBoard();
			}
			DailyBoardItem = SceneMain.Instance.TheBoardList.CreateItem(DailyBoardData, counter, y, false, true, TransformListParent, DailyBoardItem);
		} else if (isUpsell) {
			UpsellBoardItem = SceneMain.Instance.TheBoardList.CreateItem(UpsellBoardData, counter, y, false, false, TransformListParent, UpsellBoardItem);
			UpsellBoardItem.SpriteBoard.SetSprite(SceneMain.Instance.SpriteCollectionMain, "info");
		}
	}
	
	
	public BoardGroupItem CreateItem(int fromBoard, int toBoard, int counter, float y) {
		SpawnPool pool = PoolManager.Pools["PoolMain"];
		Transform aspawn = pool.Spawn(PrefabBoardGroupItem);
		aspawn.parent = TransformListParent;
		aspawn.name = "Item-" + counter.ToString().PadLeft(3, '0');
		aspawn.localPosition = new Vector3(0, y, 0);
		
		BoardGroupItem item = aspawn.GetComponent<BoardGroupItem>();
		ListSpawnedItems.Add(item.trans);
		item.FromBoard = fromBoard;
		item.ToBoard = toBoard;
		
		// Even rows get a faint white background and odd rows hide it, which gives alternating
		// stripes; the daily row is row 0.
		item.SpriteBackground.color = counter % 2 == 0 ? ITEM_UNSELECTED_1 : ITEM_UNSELECTED_2;			
		item.SpriteBackground.gameObject.SetActive(counter % 2 == 0);
		
		item.LabelDescription.text = Globals.TextManager.GetText("boards", "") + " " + fromBoard + "-" + toBoard;
		// maxChars is set to the label length so the mesh can hold the whole text before Commit
		// rebuilds it.
		item.LabelDescription.maxChars = item.LabelDescription.text.Length;
		item.LabelDescription.Commit();

		int percentage = GetGroupPercentage(fromBoard, toBoard);
		string percentageString = "";
		// No progress shows nothing, a full group gets a colour markup prefix, and anything else
		// shows the plain percentage.
		if (percentage == 0) {
			percentageString = "";
		} else if (percentage == NUM_GROUP_ITEMS) {
			percentageString = "^cFF0F" + percentage + "%";
		} else {
			percentageString = percentage.ToString() + "%";
		}
				
		item.LabelProgress.text = percentageString;
		item.LabelProgress.maxChars = item.LabelProgress.text.Length;
		item.LabelProgress.Commit();		
		
		return item;
	}
	
	public override void OnShow() {
		// reset this so page doesn't bounce on tap
		tk2dUIScrollableArea.ActiveSwipeList = null;
		ShowList();
	}
	
	//----------
	//  Helper Methods
	//----------
	
	public int CountNumAllStarsCompletedBoards() {
		int acount = 0;
		for (int i = 0; i < ListAllBoardDataItems.Count; i++) {
			BoardData data = ListAllBoardDataItems[i];
			// Counts only boards with all three stars.
			if (data.CompletedStars[0] && data.CompletedStars[1] && data.CompletedStars[2]) {
				acount++;
			}
		}
		return acount;
	}
	
	public int GetGroupPercentage(int fromBoard, int toBoard) {
		int numComplete = 0;
		int percentage = 0;
	
		for (int i = fromBoard-1; i < toBoard; i++) {
			BoardData data = ListAllBoardDataItems[i];
			if (data != null) {
				if (data.CompletedStars[0]) {
					numComplete++;
				}
				if (data.CompletedStars[1]) {
					numComplete++;
				}
				if (data.CompletedStars[2]) {
					numComplete++;
				}
			}
		}
		// Stars earned over stars available, times 100, using integer division; for example, 150
		// stars over 100 boards gives 15000 / 300 = 50.
		percentage = (numComplete * NUM_GROUP_ITEMS) / ((toBoard - fromBoard + 1) * 3);
		// Any progress shows at least 1%; 1 star out of 300 would otherwise round to 0 and be
		// shown blank.
		if (numComplete != 0 && percentage == 0) {
			percentage = 1;
		}
		
		return percentage;
	}

	/// <summary>
	/// Returns the zero-based list index, not the BoardNumber, or -1 when no regular board uses
	/// that file.
	/// </summary>
	public int FindBoardData(string file) {
		for (int i = 0; i < ListAllBoardDataItems.Count; i++) {
			BoardData data = ListAllBoardDataItems[i];
			if (data.BoardFile == file) {
				return i;
			}
		}
		return -1;
	}
	
}
