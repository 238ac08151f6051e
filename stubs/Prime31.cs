// Stand-in for the Prime31 plug-ins: Json (handing on to System.Text.Json), the iCloud key-value store
// (P31Prefs, iCloudBinding, iCloudManager; a local file under Application.persistentDataPath plays the
// cloud store) and Game Center (GameCenterBinding; never signed in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public static class Json
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };

		public static string encode(object obj)
		{
			return obj == null ? "null" : JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		/// <summary>
		/// Gives List<object>, Dictionary<string, object>, string, long, double, bool or null; null for text that is no JSON.
		/// </summary>
		public static object decode(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return ToObject(doc.RootElement);
			}
			catch (Exception)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
					dict[p.Name] = ToObject(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(ToObject(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			}
			return null;
		}
	}
}

/// <summary>
/// The cloud key-value store: a file of strings under Application.persistentDataPath, which another
/// "device" (a test) may change.
/// </summary>
public static class P31Prefs
{
	internal const string STORE = "icloud.json";
	// what this device last read of the store, kept on the device
	internal const string SEEN = "icloud-seen.json";

	internal static Dictionary<string, string> Read(string file = STORE)
	{
		string path = Path.Combine(Application.persistentDataPath, file);
		Dictionary<string, string> store = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : null;
		return store ?? new Dictionary<string, string>();
	}

	internal static void Write(string file, Dictionary<string, string> store)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, file), JsonSerializer.Serialize(store));
	}

	public static string getString(string key)
	{
		string value;
		return Read().TryGetValue(key, out value) ? value : string.Empty;
	}

	public static void setString(string key, string value)
	{
		Dictionary<string, string> store = Read();
		store[key] = value;
		Write(STORE, store);
		Write(SEEN, store);
	}
}

public static class iCloudBinding
{
	/// <summary>
	/// Reads the store; keys changed since the last look (by someone else) raise keyValueStoreDidChangeEvent.
	/// </summary>
	public static void synchronize()
	{
		Dictionary<string, string> store = P31Prefs.Read();
		Dictionary<string, string> seen = P31Prefs.Read(P31Prefs.SEEN);
		List<object> changed = new List<object>();
		foreach (KeyValuePair<string, string> kvp in store)
		{
			string old;
			if (!seen.TryGetValue(kvp.Key, out old) || old != kvp.Value)
				changed.Add(kvp.Key);
		}
		P31Prefs.Write(P31Prefs.SEEN, store);
		if (changed.Count > 0 && iCloudManager.keyValueStoreDidChangeEvent != null)
			iCloudManager.keyValueStoreDidChangeEvent(changed);
	}
}

public static class iCloudManager
{
	public class iCloudDocument
	{
	}

	public static Action<List<object>> keyValueStoreDidChangeEvent;
	public static Action entitlementsMissingEvent;
	public static Action<List<iCloudDocument>> documentStoreUpdatedEvent;
}

public static class GameCenterBinding
{
	public static void authenticateLocalPlayer()
	{
		Debug.Log("Game Center: not available, player not signed in");
	}

	public static bool isPlayerAuthenticated()
	{
		return false;
	}

	public static void reportAchievement(string id, float percentComplete)
	{
	}
}
