using UnityEngine;

/// <summary>
/// The player's stars: the label that shows Options.StarsCount, and the leaderboards they go to.
/// </summary>
public class StarsBehaviour : MonoBehaviour
{
	public tk2dTextMesh LabelStars;

	private int shownStars = -1;

	// The count also changes through codes and player switches, so the label follows it
	private void Update()
	{
		if (shownStars != Globals.TheOptions.StarsCount)
		{
			shownStars = Globals.TheOptions.StarsCount;
			LabelStars.text = shownStars.ToString();
			LabelStars.maxChars = LabelStars.text.Length;
			LabelStars.Commit();
		}
	}

	public void AddStars(int stars)
	{
		Globals.TheOptions.StarsCount += stars;
		CheckLeaderboards();
	}

	/// <summary>
	/// Sends the star total to the platform's leaderboard (Kongregate's stats).
	/// </summary>
	public void CheckLeaderboards()
	{
		if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Kongregate)
		{
			PlatformKongregateBehaviour.SubmitStatsStars(Globals.TheOptions.StarsCount);
		}
	}
}
