/*
 * Base class for sliding UI panels of three kinds: bar, main and extra bar. SceneMain holds one
 * current panel per kind, and showing a panel first hides the current one of its kind before it
 * takes that slot. Bars and extra bars are tweened between hide and show positions over a given
 * length; main panels jump at once and run their finish handler synchronously. The finish handlers
 * clear TweenPanel, call the subclass hooks and toggle the game board: a main panel hides the
 * board once shown and shows it again when hidden.
 */
using UnityEngine;

public abstract class NorvitiaPanel : NorvitiaMonoBehaviour
{
    public enum PANEL_TYPE
    {
        BAR = 1,
        MAIN = 2,        
        EXTRA_BAR = 3,
    }

    public enum PANEL_STATE
    {
        SHOWING = 1,
        HIDING = 2,
    }

    /// <summary>
    /// Default tween lengths in seconds, used by Activate when no forceLength is given.
    /// </summary>
    public const float  PANEL_SHOW_TIME = 0.50f;
    public const float  PANEL_HIDE_TIME = 0.50f;
    /// <summary>
    /// A panel whose local y, truncated to an int, equals this value is treated as never shown and
    /// is moved to its hide position before showing; for example y = 5000.7 also counts.
    /// </summary>
    public const int    HIDDEN_Y = 5000;

    /// <summary>
    /// Set true as soon as showing starts and false only when the hide finishes, so it stays true
    /// during a hide tween while PanelState is already HIDING.
    /// </summary>
    public bool         IsActive = false;    
    /// <summary>
    /// The running bar tween; it is null for main panels and once any tween has finished.
    /// </summary>
    public GoTween      TweenPanel = null;
    public PANEL_STATE  PanelState = PANEL_STATE.HIDING;

    // override methods
    public abstract Transform GetPanelTransform();
    public abstract PANEL_TYPE GetPanelType();

    /// <summary>
    /// Toggles the panel: a showing panel hides and a hidden one shows, and a forceLength of -1
    /// means the default. Example: Activate() on a SHOWING panel calls Hide(0.5).
    /// </summary>
    public void Activate(float forceLength = -1)
    {
        if (TweenPanel != null)
        {
            TweenPanel.destroy();
            TweenPanel = null;
        }

        switch (PanelState)
        {
            case PANEL_STATE.SHOWING:
                // forceLength replaces the default length only when it is not -1, so Activate(0)
                // switches a bar instantly.
                Hide((forceLength == -1) ? PANEL_HIDE_TIME : forceLength);
                break;
            case PANEL_STATE.HIDING:
                Show((forceLength == -1) ? PANEL_SHOW_TIME : forceLength);
                break;
        }
    }

    public void Show(float length)
    {
        ShowPanel(GetPanelType(), GetPanelTransform(), length);

        // call the overrides
        OnShow();        
    }

    /// <summary>
    /// Hiding a bar also hides the current main panel with the same length.
    /// </summary>
    public void Hide(float length, bool hideAd=true)
    {
        HidePanel(GetPanelType(), GetPanelTransform(), length);

        if (GetPanelType() == PANEL_TYPE.BAR)        
            if (SceneMain.Instance.CurrentMainPanel != null)
                SceneMain.Instance.CurrentMainPanel.Hide(length);

        // A hidden main panel gives the view back to the board.
        if (GetPanelType() == PANEL_TYPE.MAIN)        
            SceneMain.Instance.TheBoard.Show();

        OnHide();
    }

    // Panel Methods
    public void ShowPanel(NorvitiaPanel.PANEL_TYPE panelType, Transform thePanel, float length)
    {
        // The hide position is needed here because a panel never shown yet must start its slide
        // from that position.
        Vector3 hidePosition = GetHidePosition(panelType);
        Vector3 showPosition = GetShowPosition(panelType);
        NorvitiaPanel current = GetCurrentPanel(panelType);

        // set it to the hide position before we show it the first time
        if ((int)thePanel.localPosition.y == HIDDEN_Y)        
            thePanel.SetWithCurrentZ(hidePosition);

        thePanel.gameObject.SetActive(true);        

        // hide is if we are showing another panel
        if (current != null)
        {
            // Hides the previous panel of this kind; if that panel is this one, it is hidden and
            // then shown again, and replacing a bar this way also hides the current main panel
            // through Hide.
            current.Hide(length, false); // dont hide ad 
        }

        // tween the position to the show position
        GoTweenConfig tp = new GoTweenConfig()
            .localPosition(new Vector3(showPosition.x, showPosition.y, thePanel.localPosition.z), false)
            .setEaseType(GoEaseType.SineOut);
        tp.onCompleteHandler = TweenFinishedShowPanel;

        // Must follow the Hide above, because HidePanel clears the slot for this kind and this
        // line then claims it.
        SetCurrentPanel(panelType, this);

        // tween the bars, force the method to execute straight away for the main panel
        if ((panelType == PANEL_TYPE.BAR) || (panelType == PANEL_TYPE.EXTRA_BAR))        
            TweenPanel = Go.to(thePanel, length, tp);
        else
        {
            // For main panels the finish handler runs before the position is set, so
            // OnShowFinished and the board hide happen before the panel is moved to its show
            // position.
            TweenFinishedShowPanel(null);
            thePanel.localPosition = new Vector3(showPosition.x, showPosition.y, thePanel.localPosition.z);
        }

        // State is set after the tween starts, so Activate sees SHOWING at once even while a bar
        // is still sliding in.
        PanelState = PANEL_STATE.SHOWING;
        IsActive = true;
    }

    // Panel Methods
    public void HidePanel(NorvitiaPanel.PANEL_TYPE panelType, Transform thePanel, float length)
    {
        Vector3 hidePosition = GetHidePosition(panelType);

        // a show tween still running would end later and clear TweenPanel, orphaning this one
        if (TweenPanel != null)
            TweenPanel.destroy();

        GoTweenConfig tp = new GoTweenConfig()
            .localPosition(new Vector3(hidePosition.x, hidePosition.y, thePanel.localPosition.z), false)
            .setEaseType(GoEaseType.SineOut);
        tp.onCompleteHandler = TweenFinishedHidePanel;

        // Clears the slot for this kind whatever panel held it, so a new panel must be registered
        // after any hide.
        SetCurrentPanel(panelType, null);

        // tween the bars, force the method to execute straight away for the main panel
        if ((panelType == PANEL_TYPE.BAR) || (panelType == PANEL_TYPE.EXTRA_BAR))        
            TweenPanel = Go.to(thePanel, length, tp);        
        else
        {
            // Main panels finish at once: the object is deactivated and IsActive cleared before
            // the final position is set.
            TweenFinishedHidePanel(null);
            thePanel.localPosition = new Vector3(hidePosition.x, hidePosition.y, thePanel.localPosition.z);
        }

        PanelState = PANEL_STATE.HIDING;
    }

    /// <summary>
    /// Reads the SceneMain slot for this kind; a value outside the three kinds gives null, just as
    /// GetShowPosition and GetHidePosition give Vector3.zero.
    /// </summary>
    public NorvitiaPanel GetCurrentPanel(PANEL_TYPE panelType)
    {
        NorvitiaPanel panel = null;

        switch (panelType)
        {
            case PANEL_TYPE.MAIN:
                panel = SceneMain.Instance.CurrentMainPanel;                
                break;
            case PANEL_TYPE.BAR:
                panel = SceneMain.Instance.CurrentBarPanel;
                break;
            case PANEL_TYPE.EXTRA_BAR:
                panel = SceneMain.Instance.CurrentExtraBarPanel;
                break;
        }

        return panel;
    }

    public void SetCurrentPanel(PANEL_TYPE panelType, NorvitiaPanel setPanel)
    {
        switch (panelType)
        {
            case PANEL_TYPE.MAIN:
                SceneMain.Instance.CurrentMainPanel = setPanel;
                break;
            case PANEL_TYPE.BAR:
                SceneMain.Instance.CurrentBarPanel = setPanel;
                break;
            case PANEL_TYPE.EXTRA_BAR:
                SceneMain.Instance.CurrentExtraBarPanel = setPanel;
                break;
        }
    }

    public Vector3 GetShowPosition(PANEL_TYPE panelType)
    {
        Vector3 point = Vector3.zero;

        switch (panelType)
        {
            case NorvitiaPanel.PANEL_TYPE.MAIN:
                point = SceneMain.POSITION_MAIN_PANEL_SHOW;
                break;
            case NorvitiaPanel.PANEL_TYPE.BAR:
                point = SceneMain.POSITION_BAR_PANEL_SHOW;
                break;
            case NorvitiaPanel.PANEL_TYPE.EXTRA_BAR:
                point = SceneMain.POSITION_EXTRA_BAR_PANEL_SHOW;
                break;
        }

        return point;
    }

    public Vector3 GetHidePosition(PANEL_TYPE panelType)
    {
        Vector3 point = Vector3.zero;

        switch (panelType)
        {
            case NorvitiaPanel.PANEL_TYPE.MAIN:
                point = SceneMain.POSITION_MAIN_PANEL_HIDE;
                break;
            case NorvitiaPanel.PANEL_TYPE.BAR:
                point = SceneMain.POSITION_BAR_PANEL_HIDE;
                break;
            case NorvitiaPanel.PANEL_TYPE.EXTRA_BAR:
                point = SceneMain.POSITION_EXTRA_BAR_PANEL_HIDE;
                break;
        }

        return point;
    }

    // ShowPanel tween callback
    public void TweenFinishedShowPanel(AbstractGoTween at)
    {
        // Runs at the end of a bar tween or directly for main panels; clearing TweenPanel marks
        // that nothing is animating.
        TweenPanel = null;

        // call the overrides
        OnShowFinished();

        if (GetPanelType() == PANEL_TYPE.MAIN)        
            SceneMain.Instance.TheBoard.Hide();
    }

    // HidePanel tween callback
    public void TweenFinishedHidePanel(AbstractGoTween at)
    {
        TweenPanel = null;

        // call the overrides
        OnHideFinished();

        // The object stays active during the hide tween and is turned off only here, so a bar
        // stays visible while it slides out.
        GetPanelTransform().gameObject.SetActive(false);      

        IsActive = false;
    }

    /// <summary>
    /// Subclasses override this to report that they show no ads; the base answer is yes.
    /// </summary>
    public virtual bool HasAds()
    {
        return true;
    }

    public virtual void OnShow()
    { 
    }

    public virtual void OnHide()
    {
    }

    public virtual void OnShowFinished()
    {
    }

    public virtual void OnHideFinished()
    {
    }

}
