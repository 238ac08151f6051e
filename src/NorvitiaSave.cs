using System;
using System.Globalization;

/// <summary>
/// Typed access to the item lists of Globals.TheSavegame; it keeps nothing of its own.
/// checkIcloud: a value in the cloud list (filled by a cloud load) is taken over the local one.
/// highest / lowest: the cloud value and the local one are merged instead, the higher (true over
/// false, a non-empty string over an empty one) or the lower winning.
/// saveCloud: the value goes to the cloud list too, so the next cloud load merges with it.
/// </summary>
public class NorvitiaSave
{
	public int GetInt(string key, int defaultValue, bool checkIcloud, bool highest, bool lowest)
	{
		return (int)GetNumber(key, defaultValue, checkIcloud, highest, lowest);
	}

	public float GetFloat(string key, float defaultValue, bool checkIcloud, bool highest)
	{
		return (float)GetNumber(key, defaultValue, checkIcloud, highest, false);
	}

	public bool GetBool(string key, bool defaultValue, bool checkIcloud, bool highest)
	{
		return GetNumber(key, defaultValue ? 1 : 0, checkIcloud, highest, false) != 0;
	}

	public string GetString(string key, string defaultValue, bool checkIcloud, bool highest)
	{
		object localValue = GetValue(key, false);
		string local = Convert.ToString(localValue == null ? defaultValue : localValue, CultureInfo.InvariantCulture);
		string cloud = checkIcloud ? Convert.ToString(GetValue(key, true), CultureInfo.InvariantCulture) : null;
		return cloud == null || (highest && cloud == string.Empty) ? local : cloud;
	}

	public void SetInt(string key, int value, bool saveCloud)
	{
		SetValue(key, value, saveCloud);
	}

	public void SetFloat(string key, float value, bool saveCloud)
	{
		SetValue(key, value, saveCloud);
	}

	public void SetBool(string key, bool value, bool saveCloud)
	{
		SetValue(key, value, saveCloud);
	}

	public void SetString(string key, string value, bool saveCloud)
	{
		SetValue(key, value, saveCloud);
	}

	public void DeleteKey(string key)
	{
		Globals.TheSavegame.DeleteSavegameItem(key, false);
		Globals.TheSavegame.DeleteSavegameItem(key, true);
	}

	private double GetNumber(string key, double defaultValue, bool checkIcloud, bool highest, bool lowest)
	{
		object localValue = GetValue(key, false);
		double local = Convert.ToDouble(localValue == null ? defaultValue : localValue, CultureInfo.InvariantCulture);
		object cloudValue = checkIcloud ? GetValue(key, true) : null;
		if (cloudValue == null)
			return local;
		double cloud = Convert.ToDouble(cloudValue, CultureInfo.InvariantCulture);
		if (highest)
			return cloud > local ? cloud : local;
		return lowest && local < cloud ? local : cloud;
	}

	private object GetValue(string key, bool cloud)
	{
		SavegameItem item = Globals.TheSavegame.GetSavegameItem(key, cloud);
		return item == null ? null : item.Value;
	}

	private void SetValue(string key, object value, bool saveCloud)
	{
		Globals.TheSavegame.AddSavegameItem(new SavegameItem(key, value), false);
		if (saveCloud)
			Globals.TheSavegame.AddSavegameItem(new SavegameItem(key, value), true);
	}
}
