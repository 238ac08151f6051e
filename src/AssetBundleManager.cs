/*
 * Caches one WWW download per asset bundle key in a static dictionary keyed by the lowercased key.
 * GetAssetBundle returns a cached entry or starts a new download. For a new one it builds a base
 * path with GetPath and creates a GameObject named "Loading - " plus the lowercased key. It then
 * attaches LoadAssetBundle to that object to run the download. UnloadAssetBundle finds that object
 * by the same name, destroys it, unloads and disposes the WWW, and removes the entry. The key's
 * case is kept in the URL but ignored for caching.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager
{
	public static Dictionary<string, WWW> AssetBundleWwws = new Dictionary<string, WWW>();

	public static WWW GetAssetBundle(string key, bool isOnline)
	{
		string keyLower = key.ToLower();
		// Lookups lowercase the key, so "Boards" and "boards" share one entry and one download.
		if (AssetBundleManager.AssetBundleWwws.ContainsKey(keyLower))
		{
			return AssetBundleManager.AssetBundleWwws[keyLower];
		}

		string basePath = GetPath(isOnline);
		GameObject gameObject = new GameObject();
		gameObject.name = "Loading - " + keyLower;
		LoadAssetBundle loadAssetBundle = (LoadAssetBundle)gameObject.AddComponent(typeof(LoadAssetBundle));
		WWW www = loadAssetBundle.GetWww(basePath + key);
		AssetBundleManager.AssetBundleWwws.Add(keyLower, www);
		return www;
	}

	public static void UnloadAssetBundle(string theKey)
	{
		string keyLower = theKey.ToLower();
		if (AssetBundleManager.AssetBundleWwws.ContainsKey(keyLower))
		{
			// The name must match the one built in GetAssetBundle exactly, including the
			// lowercased key.
			GameObject gameObject = GameObject.Find("Loading - " + keyLower);
			if(gameObject != null)
				UnityEngine.Object.Destroy(gameObject);
			
			WWW www = AssetBundleManager.AssetBundleWwws[keyLower];
			if (www != null)
			{
				try
				{
					// Unload(false) frees the bundle but leaves assets already loaded from it in
					// memory.
					if(www.assetBundle != null)
						www.assetBundle.Unload(false);
					www.Dispose();
				}
				catch (Exception)
				{
				}
				
				www = null;
			}
			// Exceptions from unloading or disposing are swallowed above, so the entry is removed
			// either way and a later GetAssetBundle starts a fresh download.
			AssetBundleManager.AssetBundleWwws.Remove(keyLower);
		}
	}

	public static string GetPath(bool isOnline)
	{
		// Online paths are empty, so an online key must already be a full URL.
		string result = (!isOnline) ? 
			("file://" + Application.dataPath + "/StreamingAssets/") : 
			string.Empty;
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			result = ((!isOnline) ? 
				("file://" + Application.dataPath + "/Data/StreamingAssets/") : 
					string.Empty);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			result = ((!isOnline) ? 
				("jar:file://" + Application.dataPath + "!/assets/") : 
					string.Empty);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			result = ((!isOnline) ? 
				("file://" + Application.dataPath + "/Raw/") : 
					string.Empty);
		}

		return result;
	}
}
