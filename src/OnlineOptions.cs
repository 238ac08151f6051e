using UnityEngine;

/// <summary>
/// Options sent in the [options] section of the feed as key=value lines. The text is kept in
/// PlayerPrefs, so the next start has them too; until a feed arrives the defaults hold.
/// </summary>
public static class OnlineOptions
{
	private const string KEY_OPTIONS = "OnlineOptions";

	public static int allowfb = 1;
	public static string assetbundleurl = "http://www.norvitia.example/mahjongsolitaireepic/";
	public static string code = string.Empty;
	public static string feedurl = "http://www.norvitia.example/feed/";
	public static int showrating = 1;
	public static int typead4 = 0;

	public static void ProcessText(string text)
	{
		PlayerPrefs.SetString(KEY_OPTIONS, text);
		Load();
	}

	public static void Load()
	{
		foreach (string line in PlayerPrefs.GetString(KEY_OPTIONS, string.Empty).Split('\n'))
		{
			string[] values = line.Split(new char[] { '=' }, 2);
			if (values.Length < 2)
				continue;
			string value = values[1].Trim();
			switch (values[0].Trim().ToLower())
			{
			case "allowfb":
				allowfb = Globals.TryParseInt(value, allowfb);
				break;
			case "assetbundleurl":
				assetbundleurl = value;
				break;
			case "code":
				code = value;
				break;
			case "feedurl":
				feedurl = value;
				break;
			case "showrating":
				showrating = Globals.TryParseInt(value, showrating);
				break;
			case "typead4":
				typead4 = Globals.TryParseInt(value, typead4);
				break;
			}
		}
	}
}
