/*
 * Text input field that places the cursor beside the label's rendered edge and, when flagged as a
 * key or name field, normalizes or truncates text before it is shown.
 */
using UnityEngine;

public class Keytk2dUITextInput : tk2dUITextInput
{
	public bool isKey;
	public bool isName;

	public override void SetCursorPosition()
	{
		float atX = 1.0f;
		float addToX = 0.002f;

		// Left anchors put the cursor past the label's edge with factor 2; right anchors use -2
		// and a larger gap; any other anchor keeps factor 1.
		if (inputLabel.anchor == TextAnchor.MiddleLeft || inputLabel.anchor == TextAnchor.LowerLeft || inputLabel.anchor == TextAnchor.UpperLeft)
		{
			atX = 2.0f;
		}
		else
		if (inputLabel.anchor == TextAnchor.MiddleRight || inputLabel.anchor == TextAnchor.LowerRight || inputLabel.anchor == TextAnchor.UpperRight)
		{
			atX = -2.0f;
			addToX = 0.012f;
		}

		// With extents.x 0.5 and a left anchor, the cursor lands at label x + (0.5 + 0.002) × 2 =
		// label x + 1.004.
		cursor.transform.localPosition = new Vector3(inputLabel.transform.localPosition.x + (inputLabel.renderer.bounds.extents.x + addToX) * atX, cursor.transform.localPosition.y, cursor.transform.localPosition.z);
	}

	public override string Text
	{
		get
		{
			return text;
		}

		set
		{
			if (text != value)
			{
				text = value;
				if (isKey)
				{
					// Key text loses every space and is upper-cased before truncating, so "ab cd"
					// becomes "ABCD".
					text = text.Replace(" ", string.Empty);
					text = text.ToUpper();

					if (text.Length > maxCharacterLength)
					{
						text = text.Substring(0, maxCharacterLength);
					}

					FormatTextForDisplay(text);
				}
				else if (isName)
				{
					if (text.Length > maxCharacterLength)
					{
						text = text.Substring(0, maxCharacterLength);
					}

					FormatTextForDisplay(text);
				}

				// The cursor is moved only while the field is selected.
				if (isSelected)
				{
					SetCursorPosition();
				}
			}
		}
	}
}
