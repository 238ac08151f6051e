/*
 * Drives the left menu bar: each button shows a panel through its Activate call and highlights its
 * own sprite. Start first drops the upgrade, exit and friends buttons that do not apply, then
 * restacks the rest, so no gaps remain. LastActiveButton holds the one highlighted sprite that
 * CheckActiveButton resets before it marks a new one. Every button handler except ButtonCheat
 * returns at once while the upgrade nag is showing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMenuBehaviour : NorvitiaPanel
{
    public GameObject GoButtonExit;
    public GameObject GoButtonFriends;
    public GameObject GoButtonUpgrade;

    public tk2dBaseSprite SpriteButtonBoards;
    public tk2dBaseSprite SpriteButtonOptions;    
    public tk2dBaseSprite SpriteButtonGoals;
    public tk2dBaseSprite SpriteButtonFriends;
    public tk2dBaseSprite SpriteButtonUpgrade;
    public tk2dBaseSprite LastActiveButton;

    public static Color COLOR_ACTIVE = new Color(186f / 255, 28f / 255, 42f / 255, 1);
    public static Color COLOR_NOTACTIVE = new Color(1, 1, 1, 1);

    public List<GuiAnchor> ListButtons = new List<GuiAnchor>();

    public override Transform GetPanelTransform()
    {
        return SceneMain.Instance.TransformPanelLeftGameMenu;
    }

    public override PANEL_TYPE GetPanelType()
    {
        return PANEL_TYPE.BAR;
    }

    void Start()
    {
        SetUpgradeButton();
        SetExitButton();

        // The friends button is destroyed, not just hidden, so any later use of GoButtonFriends
        // sees null.
        if (Globals.IsNotFriendsBuild() || OnlineOptions.allowfb != 1)
        {
            ListButtons.Remove(GoButtonFriends.GetComponent<GuiAnchor>());
            Destroy(GoButtonFriends);
            GoButtonFriends = null;
        }
        // Runs after all removals, so the stack has no gaps.
        RepositionButtons();
    }

    public void RepositionButtons()
    {
        // Buttons remaining: Boards / Options / Goals / Friends / Exit / Upgrade
        float bottom = -74;
        // Offsets run -74, -126, -178 and so on, 52 apart, in list order.
        foreach (GuiAnchor button in ListButtons)
        {
            button.anchorOffset.y = bottom;
            button.Setup();
            bottom -= 52;
        }
    }

    public override void OnHideFinished()
    {
        base.OnHideFinished();
    }

    public override void OnShow()
    {
    }

    public override void OnHide()
    {
        // deactivate current panel if some panels had been still active during moving right
        DeactivateActiveButton();

        // The undo list is hidden only while playing, but it springs back to its start position
        // whenever a board exists.
        if (SceneMain.Instance.TheBoard != null && SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            SceneMain.Instance.HideUndoList();
        }
        if (SceneMain.Instance.TheBoard != null)
        {
            SceneMain.Instance.TheBoard.SpringUndoListTo(SceneMain.Instance.TheBoard.UndoListPositionStartY);
        }
    }

    public void SetExitButton()
    {
        GoButtonExit.SetActive(Globals.IsStandalonePcBuild());
        if (!GoButtonExit.activeSelf)
        {
            ListButtons.Remove(GoButtonExit.GetComponent<GuiAnchor>());
        }
    }

    public void SetUpgradeButton()
    {
        GoButtonUpgrade.SetActive(NorvitiaPlatform.registrationType != NorvitiaPlatform.RegistrationType.Full);
        if (!GoButtonUpgrade.activeSelf)
        {
            ListButtons.Remove(GoButtonUpgrade.GetComponent<GuiAnchor>());
        }
    }

    public void DeactivateActiveButton()
    {
        CheckActiveButton(null, null);
    }

    /// <summary>
    /// Called with two nulls, it only clears the highlight. Otherwise the new button turns red only
    /// if the panel's state reads SHOWING right after the Activate call before it.
    /// </summary>
    private void CheckActiveButton(tk2dBaseSprite spriteButton, NorvitiaPanel thePanel)
    {
        if (LastActiveButton != null)
        {
            LastActiveButton.color = COLOR_NOTACTIVE;
        }

        LastActiveButton = null;

        if (spriteButton != null && thePanel != null)
        {
            spriteButton.color = thePanel.PanelState == PANEL_STATE.SHOWING ? COLOR_ACTIVE : COLOR_NOTACTIVE;
            LastActiveButton = spriteButton;
        }
    }

    private void ButtonCheat()
    {
        if (SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            // Sets the streak count to 10, then finishes the board; nothing happens unless a board
            // is being played.
            Globals.TheGoalManager.NumCompletedDailyExclusivesInRow = 10;
            SceneMain.Instance.TheBoard.FinishedBoard();
        }
    }

    public void ButtonExit()
    {
        if (SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

        if (Globals.IsTrialMode()) // trial on standalne
        {
            // In trial mode, the first exit shows the nag when CutBufferLimited is false and the
            // upgrade panel is inactive; otherwise the game quits.
            if (!Globals.CutBufferLimited() && !SceneMain.Instance.TheUpgradeBehaviour.IsActive)
            {
                SceneMain.Instance.ShowNag(true);
            }
            else
            {
                Application.Quit();
            }
        }
        else
        {
            Application.Quit();
        }
    }

    public void ButtonShuffle()
    {
        if (SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

        // Shuffling works only while a board is being played; the board is shown first, and the
        // menu is activated with -1 only when Shuffle returns true.
        if(SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
           SceneMain.Instance.TheBoard.Show();
           if(SceneMain.Instance.TheBoard.Shuffle(false))
           {
                SceneMain.Instance.TheGameMenuBehaviour.Activate(-1f);
           }
        }
    }

    public void ButtonBoards()
    {
        if (SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

        SceneMain.Instance.TheBoardGroupList.Activate(0.01f);
        CheckActiveButton(SpriteButtonBoards, SceneMain.Instance.TheBoardGroupList);
    }

    public void ButtonOptions()
    {
        if (SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

        SceneMain.Instance.TheOptionsBehaviour.Activate(0.01f);
        CheckActiveButton(SpriteButtonOptions, SceneMain.Instance.TheOptionsBehaviour);
    }

    public void ButtonClose()
    {
        if (SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

        // With the board list showing, only the board groups are activated with -1; otherwise the
        // menu itself is, and Boards becomes LastActiveButton without any change to its colour.
        if(SceneMain.Instance.TheBoardList.PanelState == NorvitiaPanel.PANEL_STATE.SHOWING)
        {
            SceneMain.Instance.TheBoardGroupList.Activate(-1f);
        }
        else
        {
            SceneMain.Instance.TheGameMenuBehaviour.Activate(-1f);
            LastActiveButton = SpriteButtonBoards;
        }
    }

    private void ButtonGoals()
    {
        if (SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

        SceneMain.Instance.TheGoalList.Activate(0.01f);
        CheckActiveButton(SpriteButtonGoals, SceneMain.Instance.TheGoalList);
    }

    public void ButtonUpgrade()
    {
        if (SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

        // Both flags are cleared before Activate, so the upgrade panel opens with isExiting and
        // isNag false.
        SceneMain.Instance.TheUpgradeBehaviour.isExiting = false;
        SceneMain.Instance.TheUpgradeBehaviour.isNag = false;
        SceneMain.Instance.TheUpgradeBehaviour.Activate(0.01f);
        CheckActiveButton(SpriteButtonUpgrade, SceneMain.Instance.TheUpgradeBehaviour);
    }

    private void ButtonFriends()
    {
        if (SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

        SceneMain.Instance.TheFriendsBehaviour.Activate(0.01f);
        CheckActiveButton(SpriteButtonFriends, SceneMain.Instance.TheFriendsBehaviour);
    }

    private void ButtonPlayers()
    {
        if (SceneMain.Instance.TheUpgradeBehaviour.IsShowingNag())
        {
            return;
        }

        // Shows the profiles directly, with no Activate call and no highlight.
        SceneMain.Instance.TheProfilesBehaviour.Show();
    }
}
