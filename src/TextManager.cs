using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of Globals.GameLanguage, read from the tab-separated resource "Texts": a header row of
/// "key" and the language names, then a row per key. Keys match without regard to case, and "\n" in a
/// text is a line break.
/// </summary>
public class TextManager
{
	private Dictionary<string, string> texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

	public void Refresh()
	{
		string[] lines = (Resources.Load("Texts") as TextAsset).text.Replace("\r", string.Empty).Split('\n');
		int column = Array.IndexOf(lines[0].Split('\t'), Globals.GetLanguageString());

		texts.Clear();
		for (int i = 1; i < lines.Length; i++)
		{
			string[] cells = lines[i].Split('\t');
			if (cells.Length > column)
				texts[cells[0]] = cells[column].Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// A missing key gives the key itself.
	/// </summary>
	public string GetText(string key)
	{
		return GetText(key, key);
	}

	public string GetText(string key, string defaultValue)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : defaultValue;
	}

	public void ReplaceOnAll(string oldValue, string newValue)
	{
		foreach (string key in new List<string>(texts.Keys))
			texts[key] = texts[key].Replace(oldValue, newValue);
	}
}
