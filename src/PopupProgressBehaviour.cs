/*
 * Slides the progress panel from the hidden top position into view with Show and back up with
 * Hide, each a one-second BackOut tween. Show activates the panel before tweening it in, while
 * Hide deactivates it only from the tween's completion callback, so the slide-out stays visible.
 */
using UnityEngine;

public class PopupProgressBehaviour : NorvitiaMonoBehaviour
{
	public tk2dTextMesh LabelMessage;
	public tk2dUIScrollbar Scrollbar;

	public void Show()
	{
		Vector3 positionVisible = new Vector3(0, 0, SceneMain.Instance.TransformPanelPopupProgress.localPosition.z);

		trans.SetWithCurrentZ(SceneMain.POSITION_TOP_SMALL_PANEL_HIDE);
		SceneMain.Instance.TransformPanelPopupProgress.gameObject.SetActive(true);
		Go.to(SceneMain.Instance.TransformPanelPopupProgress, 1f, new GoTweenConfig().localPosition(positionVisible).setEaseType(GoEaseType.BackOut));
	}

	public void Hide()
	{
		Vector3 positionHidden = SceneMain.POSITION_TOP_SMALL_PANEL_HIDE;
		positionHidden.z = SceneMain.Instance.TransformPanelPopupProgress.localPosition.z;

		Go.to(SceneMain.Instance.TransformPanelPopupProgress, 1f, new GoTweenConfig().localPosition(positionHidden).setEaseType(GoEaseType.BackOut).onComplete(OnCompleteHide));
	}

	private void OnCompleteHide(AbstractGoTween tween)
	{
		SceneMain.Instance.TransformPanelPopupProgress.gameObject.SetActive(false);
	}
}
