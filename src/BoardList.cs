using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The boards of one group (FromBoard..ToBoard of the group item tapped in BoardGroupList).
/// </summary>
public class BoardList : NorvitiaPanel {

	public static Color ITEM_SELECTED = new Color(186f / 255, 28f / 255, 42f / 255, 0.5f);

	public Transform PrefabBoardItem;
	public Transform TransformListParent;
	public tk2dUIScrollableArea ScrollableArea;
	public tk2dUIScrollbar Scrollbar;

	[HideInInspector]
	public BoardGroupItem boardGroupItem;

	private List<Transform> ListSpawnedItems = new List<Transform>();

	// The board in play is kept by the board itself, so the two never differ.
	public BoardData CurrentBoardData {
		get { return SceneMain.Instance.TheBoard != null ? SceneMain.Instance.TheBoard.CurrentBoardData : null; }
	}

	public override Transform GetPanelTransform() {
		return SceneMain.Instance.TransformPanelRightBoards;
	}

	public override PANEL_TYPE GetPanelType() {
		return PANEL_TYPE.MAIN;
	}

	public override bool HasAds() {
		return false;
	}

	public override void OnShow() {
		tk2dUIScrollableArea.ActiveSwipeList = null;
		ShowList();
	}

	public void SelectedGroup(BoardGroupItem item) {
		boardGroupItem = item;
		Show(0.01f);
	}

	/// <summary>
	/// The upsell item opens the upgrade panel; any other board starts and, unless keepMenus, the game menu
	/// closes, which hides the main panel with it (this list, or the startup panel).
	/// </summary>
	public void SelectedBoard(BoardData data, bool keepMenus) {
		if (data.BoardFile == BoardGroupList.BOARD_UPSELL) {
			SceneMain.Instance.TheGameMenuBehaviour.ButtonUpgrade();
			return;
		}
		SceneMain.Instance.TheBoard.StartBoard(data);
		if (!keepMenus && SceneMain.Instance.TheGameMenuBehaviour.PanelState == PANEL_STATE.SHOWING) {
			SceneMain.Instance.TheGameMenuBehaviour.Activate(-1f);
		}
	}

	public void ShowList() {
		SpawnPool pool = PoolManager.Pools["PoolMain"];
		for (int i = 0; i < ListSpawnedItems.Count; i++) {
			pool.Despawn(ListSpawnedItems[i]);
		}
		ListSpawnedItems.Clear();
		if (boardGroupItem == null) {
			return;
		}

		List<BoardData> list = SceneMain.Instance.TheBoardGroupList.ListAllBoardDataItems.GetRange(boardGroupItem.FromBoard-1, boardGroupItem.ToBoard-boardGroupItem.FromBoard+1);
		// Fewest stars first, so the boards still to do come on top; equal ones keep their number order.
		if (Globals.TheOptions.SortOnStars) {
			list.Sort(delegate (BoardData a, BoardData b) {
				return a.GetNumCompletedStars() != b.GetNumCompletedStars() ? a.GetNumCompletedStars().CompareTo(b.GetNumCompletedStars()) : a.BoardNumber.CompareTo(b.BoardNumber);
			});
		}

		float y = 0;
		for (int i = 0; i < list.Count; i++) {
			BoardItem item = CreateItem(list[i], i, y, list[i] == CurrentBoardData, false, TransformListParent, null);
			ListSpawnedItems.Add(item.trans);
			y -= BoardGroupList.ITEM_HEIGHT;
		}

		ScrollableArea.ContentLength = BoardGroupList.ITEM_HEIGHT*list.Count+47.0f;
		ScrollableArea.VisibleAreaLength = SceneMain.Instance.tk2dCameraGame.ScreenExtents.height - BoardGroupList.LIST_OFFSET;
		ScrollableArea.Value = 0;
		Scrollbar.WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 25.0f / ScrollableArea.ContentLength;
	}

	/// <summary>
	/// Fills a board row (spawned, or the reuse item): number or daily/upsell title, best time, stars, clock.
	/// </summary>
	public BoardItem CreateItem(BoardData data, int counter, float y, bool isSelected, bool isDaily, Transform parent, BoardItem reuse) {
		BoardItem item = reuse;
		if (item == null) {
			item = PoolManager.Pools["PoolMain"].Spawn(PrefabBoardItem).GetComponent<BoardItem>();
		}
		item.trans.parent = parent;
		item.trans.name = "Item-" + counter.ToString().PadLeft(3, '0');
		item.trans.localPosition = new Vector3(0, y, 0);
		item.gameObject.SetActive(true);
		item.BoardData = data;
		data.BoardItem = item;

		item.SpriteBackground.color = isSelected ? ITEM_SELECTED : (counter % 2 == 0 ? BoardGroupList.ITEM_UNSELECTED_1 : BoardGroupList.ITEM_UNSELECTED_2);
		item.SpriteBackground.gameObject.SetActive(isSelected || counter % 2 == 0);

		bool isUpsell = data.BoardFile == BoardGroupList.BOARD_UPSELL;
		if (isDaily) {
			item.TextBoardNumber.text = Globals.TextManager.GetText("daily board", "");
		} else if (isUpsell) {
			item.TextBoardNumber.text = Globals.TextManager.GetText("more boards", "");
		} else {
			item.TextBoardNumber.text = data.BoardNumber.ToString();
		}
		item.TextBoardNumber.maxChars = item.TextBoardNumber.text.Length;
		item.TextBoardNumber.Commit();

		// The caller sets the upsell icon after this.
		item.SpriteBoard.gameObject.SetActive(isDaily || isUpsell);
		if (isDaily) {
			item.SpriteBoard.SetSprite("daily");
		}

		item.TextBestTime.text = data.Completed ? string.Format("{0:00}:{1:00}", data.CompletedTime / 60, data.CompletedTime % 60) : "";
		item.TextBestTime.maxChars = item.TextBestTime.text.Length;
		item.TextBestTime.Commit();
		item.SpriteClock.gameObject.SetActive(data.Completed);
		item.SpriteStar.gameObject.SetActive(!isUpsell);
		item.SpriteStar.SetSprite("stars-" + data.GetNumCompletedStars());

		return item;
	}
}
