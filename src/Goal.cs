using UnityEngine;

/// <summary>
/// One goal: reached when the count its GoalProgress names gets to Target.
/// </summary>
public class Goal
{
	public enum GOAL_PROGRESS
	{
		COMPLETED_BOARDS = 1,
		DAILY_IN_ROW = 2,
		ALL_STARS_BOARDS = 3,
		SPECIAL = 4,		// never reported to the platform
	}

	public int ID;
	public GOAL_PROGRESS GoalProgress;
	public int Target;
	public int StarReward;
	public bool Obtained = false;

	public Goal(int id, GOAL_PROGRESS goalProgress, int target, int starReward)
	{
		ID = id;
		GoalProgress = goalProgress;
		Target = target;
		StarReward = starReward;
	}

	/// <summary>
	/// The text key is the progress type, e.g. "goal COMPLETED_BOARDS", with {0} for the target.
	/// </summary>
	public string GetText()
	{
		return string.Format(Globals.TextManager.GetText("goal " + GoalProgress, "{0}"), Target);
	}

	public int GetCount()
	{
		switch (GoalProgress) {
			case GOAL_PROGRESS.COMPLETED_BOARDS:
				return Globals.TheGoalManager.NumCompletedBoards;
			case GOAL_PROGRESS.DAILY_IN_ROW:
				return Globals.TheGoalManager.NumCompletedDailyExclusivesInRow;
			case GOAL_PROGRESS.ALL_STARS_BOARDS:
				return SceneMain.Instance.TheBoardGroupList.CountNumAllStarsCompletedBoards();
		}
		return 0;
	}

	// 0..100
	public int GetPercentComplete()
	{
		return Mathf.Min(100, GetCount() * 100 / Target);
	}
}
