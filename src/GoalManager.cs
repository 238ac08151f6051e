using System.Collections.Generic;

/// <summary>
/// Counts finished boards and the daily streak, and pays out goals; stored under keys prefixed "s.g.".
/// </summary>
public class GoalManager
{
	public int NumCompletedBoards = 0;
	public int NumCompletedDailyExclusivesInRow = 0;
	public int LastDailyDay = -1;
	public List<Goal> ListGoals = new List<Goal>();

	public GoalManager()
	{
		ListGoals.Add(new Goal(1, Goal.GOAL_PROGRESS.COMPLETED_BOARDS, 1, 5));
		ListGoals.Add(new Goal(2, Goal.GOAL_PROGRESS.COMPLETED_BOARDS, 10, 10));
		ListGoals.Add(new Goal(3, Goal.GOAL_PROGRESS.COMPLETED_BOARDS, 100, 25));
		ListGoals.Add(new Goal(4, Goal.GOAL_PROGRESS.DAILY_IN_ROW, 3, 5));
		ListGoals.Add(new Goal(5, Goal.GOAL_PROGRESS.DAILY_IN_ROW, 7, 10));
		ListGoals.Add(new Goal(6, Goal.GOAL_PROGRESS.DAILY_IN_ROW, 10, 25));
		ListGoals.Add(new Goal(7, Goal.GOAL_PROGRESS.ALL_STARS_BOARDS, 1, 5));
		ListGoals.Add(new Goal(8, Goal.GOAL_PROGRESS.ALL_STARS_BOARDS, 10, 10));
		ListGoals.Add(new Goal(9, Goal.GOAL_PROGRESS.ALL_STARS_BOARDS, 100, 25));
	}

	/// <summary>
	/// Called by the board after a finish, once the board's stars and time are set. The tutorial is not
	/// counted; a daily board done the day after the last one adds to the streak, on a later day it
	/// starts again at 1, and again on the same day it changes nothing.
	/// </summary>
	public void BoardCompleted(BoardData data)
	{
		if (data == null || data == SceneMain.Instance.TheBoardGroupList.TutorialBoardData) {
			return;
		}
		NumCompletedBoards++;
		if (data.IsDailyExclusive) {
			int today = Globals.GetTodaysDateAsInt();
			if (LastDailyDay != today) {
				System.DateTime y = System.DateTime.Now.AddDays(-1);
				int yesterday = y.Year * 10000 + y.Month * 100 + y.Day;
				NumCompletedDailyExclusivesInRow = (LastDailyDay == yesterday) ? NumCompletedDailyExclusivesInRow + 1 : 1;
				LastDailyDay = today;
			}
		}
		CheckGoals();
	}

	private void CheckGoals()
	{
		for (int i = 0; i < ListGoals.Count; i++) {
			Goal goal = ListGoals[i];
			if (!goal.Obtained && goal.GetPercentComplete() >= 100) {
				// Reported before Obtained is set, so the platform logs it once.
				Globals.ThePlatform.ReportAchievement(goal, 100);
				goal.Obtained = true;
				SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("goal reached", "") + "\n" + goal.GetText(), "goal", false, false, goal);
			}
		}
	}

	public void Save()
	{
		Globals.TheSavegame.save.SetInt("s.g.NumCompletedBoards", NumCompletedBoards, true);
		Globals.TheSavegame.save.SetInt("s.g.NumCompletedDailyExclusivesInRow", NumCompletedDailyExclusivesInRow, true);
		Globals.TheSavegame.save.SetInt("s.g.LastDailyDay", LastDailyDay, true);
		for (int i = 0; i < ListGoals.Count; i++) {
			Globals.TheSavegame.save.SetBool("s.g.Obtained" + ListGoals[i].ID, ListGoals[i].Obtained, true);
		}
	}

	public void Load(bool checkIcloud)
	{
		NumCompletedBoards = Globals.TheSavegame.save.GetInt("s.g.NumCompletedBoards", 0, checkIcloud, true, false);
		NumCompletedDailyExclusivesInRow = Globals.TheSavegame.save.GetInt("s.g.NumCompletedDailyExclusivesInRow", 0, checkIcloud, true, false);
		LastDailyDay = Globals.TheSavegame.save.GetInt("s.g.LastDailyDay", -1, checkIcloud, true, false);
		for (int i = 0; i < ListGoals.Count; i++) {
			ListGoals[i].Obtained = Globals.TheSavegame.save.GetBool("s.g.Obtained" + ListGoals[i].ID, false, checkIcloud, true);
		}
	}
}
