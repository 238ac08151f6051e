/*
 * Drives the left puzzle menu panel. Showing it while the board is playing shows the undo list
 * and, until it has been seen, the undo tutorial; hiding it clears the highlighted button, hides
 * the undo list and springs it back to its start height. Its buttons shuffle, ask for a hint,
 * restart, or close the panel, with shuffle and close ignored while an interstitial or upgrade nag
 * is up.
 */
using UnityEngine;

public class PuzzleMenuBehaviour : NorvitiaPanel
{
	/// <summary>
	/// Red tint for a button whose panel is showing: 186, 28 and 42 out of 255.
	/// </summary>
	public static Color COLOR_ACTIVE = new Color(186f / 255f, 28f / 255f, 42f / 255f, 1f);
	public static Color COLOR_NOTACTIVE = new Color(1, 1, 1, 1f);

	public tk2dBaseSprite LastActiveButton;

	public GoTween TweenHint;
	public GoTween TweenRestart;

	public override Transform GetPanelTransform()
	{
		return SceneMain.Instance.TransformPanelLeftPuzzleMenu;
	}

	public override PANEL_TYPE GetPanelType()
	{
		return PANEL_TYPE.EXTRA_BAR;
	}

	public override void OnHideFinished()
	{
        base.OnHideFinished();
        SceneMain.Instance.TheTutorial.HideUndoMessage();
	}

	public override void OnShow()
	{
		if(SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
		{
			SceneMain.Instance.ShowUndoList();
		}

        if (!Globals.TheOptions.TutorialUndoShown)
        {
            SceneMain.Instance.TheTutorial.ShowUndoMessage();
        }
	}

	public override void OnHide()
	{
		DeactivateActiveButton();

		// The board is null-checked here before use, and the undo list is sprung back even when
		// not playing.
		if(SceneMain.Instance.TheBoard != null && SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
		{
			SceneMain.Instance.HideUndoList();
		}
		if(SceneMain.Instance.TheBoard != null)
		{
			SceneMain.Instance.TheBoard.SpringUndoListTo(SceneMain.Instance.TheBoard.UndoListPositionStartY);
		}
	}

	public void DeactivateActiveButton()
	{
		CheckActiveButton(null, null);
	}

	/// <summary>
	/// Always clears the previous highlight; a new button is only recorded and tinted when both
	/// arguments are non-null, so passing nulls just clears it.
	/// </summary>
	private void CheckActiveButton(tk2dBaseSprite spriteButton, NorvitiaPanel thePanel)
	{
		if(LastActiveButton != null)
		{
			LastActiveButton.color = COLOR_NOTACTIVE;
		}
		
		LastActiveButton = null;
		
		if(spriteButton != null && thePanel != null)
		{
			// A panel that is not in the SHOWING state leaves the button white even though it
			// becomes the recorded button.
			spriteButton.color = thePanel.PanelState == NorvitiaPanel.PANEL_STATE.SHOWING ? COLOR_ACTIVE : COLOR_NOTACTIVE;
			
			LastActiveButton = spriteButton;
		}
	}

	public void ButtonShuffle()
	{
		if(NorvitiaChartboostEvents.ShowingInterstitial)
        {
            return;
        }
		
        if(SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

		if(SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
		{
            SceneMain.Instance.TheBoard.Show();
            // The panel is only deactivated when the shuffle call reports success.
            if(SceneMain.Instance.TheBoard.Shuffle(false))
            {
                SceneMain.Instance.ThePuzzleMenuBehaviour.Activate(-1f);
            }
		}
	}

	public void ButtonClose()
	{
        if(NorvitiaChartboostEvents.ShowingInterstitial)
        {
            return;
        }
		
        if(SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

        SceneMain.Instance.ThePuzzleMenuBehaviour.Activate(-1f);
        LastActiveButton = null;
	}

	public void ButtonHint()
	{
		SceneMain.Instance.ButtonHint();
		this.Activate();
	}

	public void ButtonRestart()
	{
		SceneMain.Instance.ButtonRestartBoard();
	}
}
