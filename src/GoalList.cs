/*
 * Fills the goals panel from the GoalManager's goal list each time it is shown, with one pooled
 * GoalItem row per goal stacked downward ITEM_HEIGHT apart. Rows live in ListGoalItems and are
 * reused by index, so row i shows goal i, and its text, progress and tick are refreshed on every
 * show.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the goals panel.
/// </summary>
public class GoalItem : MonoBehaviour
{
	public tk2dSlicedSprite SpriteBackground;
	public tk2dTextMesh LabelDescription;
	public tk2dTextMesh LabelProgress;
	public tk2dBaseSprite SpriteObtained;
}

/// <summary>
/// Goals panel: every goal with its progress and reward; reached goals show their tick.
/// </summary>
public class GoalList : NorvitiaPanel
{
	public const float ITEM_HEIGHT = 50;

	public Transform PrefabGoalItem;
	public Transform TransformListParent;
	public tk2dUIScrollableArea ScrollableArea;

	private List<GoalItem> ListGoalItems = new List<GoalItem>();

	public override Transform GetPanelTransform()
	{
		return SceneMain.Instance.TransformPanelRightGoals;
	}

	public override PANEL_TYPE GetPanelType()
	{
		return PANEL_TYPE.MAIN;
	}

	public override void OnShow()
	{
		tk2dUIScrollableArea.ActiveSwipeList = null;
		List<Goal> goals = Globals.TheGoalManager.ListGoals;
		float y = 0;
		for (int i = 0; i < goals.Count; i++) {
			Goal goal = goals[i];
			// Rows are spawned the first time only and refilled after.
			if (i == ListGoalItems.Count) {
				Transform aspawn = PoolManager.Pools["PoolMain"].Spawn(PrefabGoalItem);
				aspawn.parent = TransformListParent;
				// Pads the ID to three digits, e.g. ID 7 gives "Goal-007".
				aspawn.name = "Goal-" + goal.ID.ToString().PadLeft(3, '0');
				// Only new rows are placed; reused rows keep the position they were spawned at.
				aspawn.localPosition = new Vector3(0, y, 0);
				ListGoalItems.Add(aspawn.GetComponent<GoalItem>());
			}
			GoalItem item = ListGoalItems[i];
			item.SpriteBackground.color = i % 2 == 0 ? BoardGroupList.ITEM_UNSELECTED_1 : BoardGroupList.ITEM_UNSELECTED_2;
			// Only even rows (0, 2, 4…) show their background, which stripes the list.
			item.SpriteBackground.gameObject.SetActive(i % 2 == 0);

			item.LabelDescription.text = goal.GetText();
			// Setting maxChars to the text length gives the mesh room for the whole string before
			// Commit.
			item.LabelDescription.maxChars = item.LabelDescription.text.Length;
			item.LabelDescription.Commit();

			// e.g. "3/10  +10" (count so far, target, stars paid)
			item.LabelProgress.text = Mathf.Min(goal.GetCount(), goal.Target) + "/" + goal.Target + "  +" + goal.StarReward;
			item.LabelProgress.maxChars = item.LabelProgress.text.Length;
			item.LabelProgress.Commit();

			item.SpriteObtained.gameObject.SetActive(goal.Obtained);
			y -= ITEM_HEIGHT;
		}
		// Content is the rows' total height plus 47, e.g. 9 goals give 9 × 50 + 47 = 497.
		ScrollableArea.ContentLength = ITEM_HEIGHT * goals.Count + 47f;
		ScrollableArea.VisibleAreaLength = SceneMain.Instance.tk2dCameraGame.ScreenExtents.height - BoardGroupList.LIST_OFFSET;
	}
}
