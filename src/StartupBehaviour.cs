using UnityEngine;

/// <summary>
/// The panel shown at the start when no board is in play.
/// </summary>
public class StartupBehaviour : NorvitiaPanel
{
	public tk2dTextMesh LabelMessage;

	public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightStartup; }
	public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }

	// Shown as the current main panel, so the next panel (or closing the menu) hides it
	public void Setup()
	{
		LabelMessage.text = Globals.TextManager.GetText("startup message", string.Empty);
		LabelMessage.maxChars = LabelMessage.text.Length;
		LabelMessage.Commit();
		Show(0.01f);
	}
}
