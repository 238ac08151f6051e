using UnityEngine;

/// <summary>
/// The credits panel, opened from the options; back returns to the options.
/// </summary>
public class CreditsBehaviour : NorvitiaPanel
{
	public tk2dTextMesh LabelMessage;

	public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightCredits; }
	public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }

	public override void OnShow()
	{
		LabelMessage.text = Globals.TextManager.GetText("credits", string.Empty);
		LabelMessage.maxChars = LabelMessage.text.Length;
		LabelMessage.Commit();
	}

	public void ButtonBack()
	{
		SceneMain.Instance.TheOptionsBehaviour.Activate(0.01f);
	}
}
