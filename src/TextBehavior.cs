using UnityEngine;

/// <summary>
/// Shows the text of TextID on the tk2dTextMesh of its object; listed in Globals.ListLocalizeText while
/// it lives, so a language change updates it.
/// </summary>
public class TextBehavior : MonoBehaviour
{
	public string TextID = string.Empty;

	private void Awake()
	{
		Globals.ListLocalizeText.Add(this);
	}

	private void Start()
	{
		SetLocalizedText();
	}

	private void OnDestroy()
	{
		Globals.ListLocalizeText.Remove(this);
	}

	public void SetLocalizedText()
	{
		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		if (textMesh == null || string.IsNullOrEmpty(TextID))
			return;
		textMesh.text = Globals.TextManager.GetText(TextID);
		// maxChars must cover the text, or the text mesh truncates it on Commit.
		textMesh.maxChars = textMesh.text.Length;
		textMesh.Commit();
	}
}
