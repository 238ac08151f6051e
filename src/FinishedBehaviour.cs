/*
 * Builds the end-of-board screen, then reveals the newly earned stars one at a time. Show sets the
 * stars already completed, the time and two labels, and queues the stars flagged in newStars. One
 * second later it starts ProcessStar. The scale tween of each star calls TweenComplete, which runs
 * ProcessStar again, until the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class FinishedBehaviour : MonoBehaviour
{
    public tk2dBaseSprite StarCompleted1;
    public tk2dBaseSprite StarCompleted2;
    public tk2dBaseSprite StarCompleted3;
    public tk2dTextMesh LabelTime;
    public tk2dTextMesh LabelLastStar;
    public tk2dTextMesh TextTime;
    public tk2dTextMesh TextTimeShadow;

    private List<tk2dBaseSprite> ListStars = new List<tk2dBaseSprite>();

    public void Show(bool[] newStars)
    {
        if (SceneMain.Instance.TheBoardList.CurrentBoardData != null)
        {
            // CompletedStars must hold at least three entries; with no board data, the stars keep
            // whatever active state they had.
            StarCompleted1.gameObject.SetActive(SceneMain.Instance.TheBoardList.CurrentBoardData.CompletedStars[0]);
            StarCompleted2.gameObject.SetActive(SceneMain.Instance.TheBoardList.CurrentBoardData.CompletedStars[1]);
            StarCompleted3.gameObject.SetActive(SceneMain.Instance.TheBoardList.CurrentBoardData.CompletedStars[2]);
        }

        // Minutes and seconds, each padded to two digits: 125 seconds shows as 02:05.
        TextTime.text = string.Format("{0:00}:{1:00}", SceneMain.Instance.TheBoard.LastSetTime / 60, SceneMain.Instance.TheBoard.LastSetTime % 60);
        TextTime.Commit();
        TextTimeShadow.text = TextTime.text;
        TextTimeShadow.Commit();

        var time = SceneMain.Instance.TheBoard.StarTime;
        LabelTime.text = Globals.TextManager.GetText("no hint") + "\n" + string.Format("{0:00}:{1:00}", time / 60, time % 60);
        // maxChars is raised to the text length so the mesh has room for the whole string before
        // Commit.
        LabelTime.maxChars = LabelTime.text.Length;
        LabelTime.Commit();

        LabelLastStar.text = Globals.TextManager.GetText("no hint") + "\n" + Globals.TextManager.GetText("shuffle");
        LabelLastStar.maxChars = LabelLastStar.text.Length;
        LabelLastStar.Commit();

        // newStars needs at least three entries; a queued star may already be active from above,
        // so ProcessStar resets its alpha and scale before animating it.
        ListStars.Clear();
        if (newStars[0]) ListStars.Add(StarCompleted1);
        if (newStars[1]) ListStars.Add(StarCompleted2);
        if (newStars[2]) ListStars.Add(StarCompleted3);

        Invoke("ProcessStar", 1);

        if (OnlineOptions.typead4 == 1)
        {
            Invoke("ShowAdIfAny", 1);
        }
    }

    public void ProcessStar()
    {
        if (ListStars.Count > 0)
        {
            ListStars[0].color = new Color(1, 1, 1, 0);
            ListStars[0].transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
            ListStars[0].gameObject.SetActive(true);
            // Only the scale tween has a callback, so the next star starts 0.5 s later, when this
            // one has landed. Once the queue is empty, the final call ends in ShowAdIfAny when
            // typead4 is 0.
            Go.to(ListStars[0].transform, 0.5f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.BackOut).onComplete(TweenComplete));
            Go.to(ListStars[0], 0.5f, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.Linear));
            ListStars.RemoveAt(0);
        }
        else if (OnlineOptions.typead4 == 0)
        {
            ShowAdIfAny();
        }
    }

    public void TweenComplete(AbstractGoTween at)
    {
        ProcessStar();
        SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundGotStar);
    }

    public void ShowAdIfAny()
    {
    }
}
