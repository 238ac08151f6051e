using UnityEngine;

/// <summary>
/// The more-games panel, opened from the options: a link to the website; back returns to the options.
/// </summary>
public class ShareListBehaviour : NorvitiaPanel
{
	public tk2dTextMesh LabelMessage;

	public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightShareList; }
	public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }

	public override void OnShow()
	{
		LabelMessage.text = Globals.TextManager.GetText("more games message", string.Empty);
		LabelMessage.maxChars = LabelMessage.text.Length;
		LabelMessage.Commit();
	}

	public void ButtonWebsite()
	{
		Application.OpenURL(Globals.WEBSITE);
	}

	public void ButtonBack()
	{
		SceneMain.Instance.TheOptionsBehaviour.Activate(0.01f);
	}
}
